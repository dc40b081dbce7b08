using System.Collections.Generic;
using System.ComponentModel;

namespace Equalizer.Model
{
    /// <summary>
    /// One filter of the virtual EQ's filter bank (the peak and shelf models implement it).
    /// </summary>
    public interface IEqFilter : IFrequencyResponse
    {
        event PropertyChangedEventHandler PropertyChanged;

        string ThemeColor { get; set; }

        s4gvg.FilterType Kind { get; }

        double Frequency { get; set; }

        bool HasGain { get; }

        double Gain { get; set; }

        bool HasSlope { get; }

        IEnumerable<double> SlopeList { get; set; }

        int SlopeIndex { get; set; }

        double QFactor { get; set; }

        bool Bypass { get; set; }
    }
}
