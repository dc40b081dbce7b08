/*
 * Disposable mapping settings: frequency, bandwidth as a ScaleMode, a mapping switch, weighting as
 * a PlaybackState, relative mode and its dB range, each with its own change event. The properties
 * and events are declared in different orders, so pair them by name.
 */
using System;

namespace Licensing
{
    public interface ISettingsSource : IDisposable
    {
        double Frequency { get; set; }
        Licensing.ScaleMode Bandwidth { get; set; }
        bool MappingOn { get; set; }
        Licensing.PlaybackState Weighting { get; set; }
        bool Relative { get; set; }
        int RelativeRangeDb { get; set; }
        event System.Action BandwidthChanged;
        event System.Action MappingOnChanged;
        event System.Action FrequencyChanged;
        event System.Action WeightingChanged;
        event System.Action RelativeChanged;
        event System.Action RelativeRangeDbChanged;
    }
}
