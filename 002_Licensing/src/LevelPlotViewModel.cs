/*
 * Exposes the mapping resolution read from the shared settings and reloads it when that setting
 * changes, raising LevelsChanged each time. HighestLevelInterval is read once at construction and
 * is not refreshed. The constructor subscribes to the settings, and Dispose removes that
 * subscription; until then the settings object keeps a reference to this instance and keeps
 * calling it.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using S4.Core;

    [Export]
    internal class LevelPlotViewModel : IMeasurementSource, IDisposable
    {
        private readonly double ResolutionLowestFrequency;
        private ViewFlags2 _Levels;

        public LevelPlotViewModel()
        {
            ResolutionLowestFrequency = MainForm.Settings2.HighestLevelInterval;
            MainForm.Settings2.PropertyChanged += HandleSettingChanged;
            // Called once with null arguments so Levels is filled before any consumer can read it.
            HandleSettingChanged();
        }

        private void HandleSettingChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
        {
            // A null e means a direct call, so the name filter is skipped; otherwise only the
            // "MappingSettingsResolution" name passes, and every other settings change is ignored.
            if (e != null && e.PropertyName != "MappingSettingsResolution") return;

            Levels = MainForm.GetMappingResolution();
            EventRaiser.Raise(LevelsChanged);
        }

        public ViewFlags2 Levels
        {
            get
            {
                return _Levels;
            }
            private set
            {
                _Levels = value;
            }
        }

        public event Action LevelsChanged;

        public double HighestLevelInterval
        {
            get
            {
                return ResolutionLowestFrequency;
            }
        }

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= HandleSettingChanged;
        }
    }
}
