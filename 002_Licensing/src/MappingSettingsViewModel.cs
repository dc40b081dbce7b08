/*
 * Mirrors six mapping settings as typed properties, each with its own change event. Writes go
 * outward: a setter stores the field, writes the setting and raises its event only when the value
 * differs. Reads come inward: HandleSettingChanged picks a handler by property name, and that
 * handler reloads the field and raises the event without comparing values. The constructor loads
 * every field before it subscribes, and Dispose removes the subscription. If the settings object
 * reports a setter's own write, the event can fire once from the setter and again from the
 * handler.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel;
    using S4.Core;

    [Export]
    internal class MappingSettingsViewModel : ISettingsSource, IDisposable
    {
        /// <summary>
        /// These strings must equal the property names the settings object reports in
        /// PropertyChangedEventArgs; a name that differs means outside changes to that setting are
        /// never picked up.
        /// </summary>
        private const string RelativeSettingName = "MappingSettingsRelative";
        private const string RelativeRangeDbSettingName = "MappingSettingsRelativeRangeDb";
        private const string WeightingSettingName = "MappingSettingsWeighting";
        private const string BandwidthSettingName = "MappingSettingsBandwidth";
        private const string MappingOnSettingName = "MappingSettingsMappingOn";
        private const string FrequencySettingName = "MappingSettingsFrequency";

        private double _Frequency;
        private ScaleMode _FrequencyBandwidth;
        private bool _MappingOn;
        private PlaybackState _Pattern;
        private bool _RelativeLevelPlot;
        private int _RelativeRange;

        public MappingSettingsViewModel()
        {
            // Each handler also raises its event, but no handler can be attached while the
            // constructor is still running, so here these calls only load the fields.
            HandleFrequencyChanged();
            HandleMappingOnChanged();
            HandleFrequencyBandwidthChanged();
            HandlePatternChanged();
            HandleRelativeSettingChanged();
            HandleRelativeRangeDbSettingChanged();

            // Subscribing after the fields are loaded means no change handler runs against
            // unloaded fields.
            MainForm.Settings2.PropertyChanged += HandleSettingChanged;
        }

        public double Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                // Compared with a tolerance instead of ==; for example, setting 1000.0 when
                // _Frequency is already 1000.0 gives a difference of 0, so nothing is written and
                // no event is raised.
                if (Math.Abs(value - _Frequency) > double.Epsilon)
                {
                    _Frequency = value;
                    MainForm.Settings2.MappingSettingsFrequency = value;
                    EventRaiser.Raise(FrequencyChanged);
                }
            }
        }

        public ScaleMode Bandwidth
        {
            get
            {
                return _FrequencyBandwidth;
            }
            set
            {
                if (_FrequencyBandwidth != value)
                {
                    _FrequencyBandwidth = value;
                    // The enum is stored as an int in the settings;
                    // HandleFrequencyBandwidthChanged casts it back.
                    MainForm.Settings2.MappingSettingsBandwidth = (int)value;
                    EventRaiser.Raise(BandwidthChanged);
                }
            }
        }

        public bool MappingOn
        {
            get
            {
                return _MappingOn;
            }
            set
            {
                if (_MappingOn != value)
                {
                    _MappingOn = value;
                    MainForm.Settings2.MappingSettingsMappingOn = value;
                    EventRaiser.Raise(MappingOnChanged);
                }
            }
        }

        /// <summary>
        /// Weighting is backed by _Pattern and stored as the int setting MappingSettingsWeighting.
        /// </summary>
        public PlaybackState Weighting
        {
            get
            {
                return _Pattern;
            }
            set
            {
                if (_Pattern != value)
                {
                    _Pattern = value;
                    MainForm.Settings2.MappingSettingsWeighting = (int)value;
                    EventRaiser.Raise(WeightingChanged);
                }
            }
        }

        public bool Relative
        {
            get
            {
                return _RelativeLevelPlot;
            }
            set
            {
                if (_RelativeLevelPlot != value)
                {
                    _RelativeLevelPlot = value;
                    MainForm.Settings2.MappingSettingsRelative = value;
                    EventRaiser.Raise(RelativeChanged);
                }
            }
        }

        public int RelativeRangeDb
        {
            get
            {
                return _RelativeRange;
            }
            set
            {
                if (_RelativeRange != value)
                {
                    _RelativeRange = value;
                    MainForm.Settings2.MappingSettingsRelativeRangeDb = value;
                    EventRaiser.Raise(RelativeRangeDbChanged);
                }
            }
        }

        public event Action BandwidthChanged;

        public event Action MappingOnChanged;

        public event Action FrequencyChanged;

        public event Action WeightingChanged;

        public event Action RelativeChanged;

        public event Action RelativeRangeDbChanged;

        /// <summary>
        /// Names that match none of the six constants fall through the switch, so nothing is raised
        /// for them.
        /// </summary>
        private void HandleSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case FrequencySettingName:
                    HandleFrequencyChanged();
                    break;
                case MappingOnSettingName:
                    HandleMappingOnChanged();
                    break;
                case BandwidthSettingName:
                    HandleFrequencyBandwidthChanged();
                    break;
                case WeightingSettingName:
                    HandlePatternChanged();
                    break;
                case RelativeSettingName:
                    HandleRelativeSettingChanged();
                    break;
                case RelativeRangeDbSettingName:
                    HandleRelativeRangeDbSettingChanged();
                    break;
            }
        }

        /// <summary>
        /// No equality check here: the event fires every time the settings report this name, even
        /// if the value is the same.
        /// </summary>
        private void HandleRelativeRangeDbSettingChanged()
        {
            _RelativeRange = MainForm.Settings2.MappingSettingsRelativeRangeDb;

            EventRaiser.Raise(RelativeRangeDbChanged);
        }

        private void HandleRelativeSettingChanged()
        {
            _RelativeLevelPlot = MainForm.Settings2.MappingSettingsRelative;

            EventRaiser.Raise(RelativeChanged);
        }

        private void HandlePatternChanged()
        {
            // A C# enum cast does not check the value, so an int with no named PlaybackState
            // member is still stored without error.
            _Pattern = (PlaybackState)MainForm.Settings2.MappingSettingsWeighting;

            EventRaiser.Raise(WeightingChanged);
        }

        private void HandleMappingOnChanged()
        {
            _MappingOn = MainForm.Settings2.MappingSettingsMappingOn;

            EventRaiser.Raise(MappingOnChanged);
        }

        private void HandleFrequencyBandwidthChanged()
        {
            _FrequencyBandwidth = (ScaleMode)MainForm.Settings2.MappingSettingsBandwidth;

            EventRaiser.Raise(BandwidthChanged);
        }

        private void HandleFrequencyChanged()
        {
            _Frequency = MainForm.Settings2.MappingSettingsFrequency;

            EventRaiser.Raise(FrequencyChanged);
        }

        /// <summary>
        /// Unsubscribes from the settings; after this, outside changes no longer update the fields.
        /// </summary>
        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= HandleSettingChanged;
        }
    }
}
