/*
 * Defines a band that owns a list of equalizer filters and exposes their count, active, bypass,
 * gain and frequency state, a StateChanged event, decibel magnitude at a given frequency, and a
 * settings object that can be read out and applied back. It also takes on the persistence and
 * color interfaces it inherits.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Equalizer.Model
{
    public interface IFilterBand : s4sin.niwn, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
    {   
        IList<IEqFilter> Filters { get; }

        int FilterCount { get; }

        bool IsActive { get; set; }

        s4si.DecibelGain Gain { get; set; }

        double Frequency { get; set; }
                
        bool IsBypassed { get; set; }

        event PropertyChangedEventHandler StateChanged;

        #region --- Public operations ---
        
        double GetMagnitudeDb(double frequency);

        double GetMagnitudeDbRounded(double frequency, int precision);

        s3.uulx GetSettings();

        void SetSettings(s3.uulx settings);

        #endregion
    }
}
