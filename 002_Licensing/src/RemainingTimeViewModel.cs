/*
 * Turns one boolean setting into a two-valued RemainingTimeMode. The setter only writes the
 * setting. The cached _Mode and RemainingTimeModeChanged are updated by HandleShowProgressChanged,
 * which runs on every settings change but raises the event only when the derived mode differs from
 * the cached one.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel;
    using s4fgi;

    [Export]
    internal class RemainingTimeViewModel : IRotationSource, IDisposable
    {
        private RemainingTimeMode _Mode;

        public RemainingTimeViewModel()
        {
            _Mode = ReadRemainingTimeMode();
            MainForm.Settings2.PropertyChanged += this.HandleShowProgressChanged;
        }

        public RemainingTimeMode RemainingTimeMode
        {
            get
            {
                return _Mode;
            }
            // _Mode is not assigned here. OveralRemaining writes true; any other value writes
            // false. The getter changes only if the settings object reports the write and the
            // handler picks it up.
            set
            {
                bool showOverall = value == RemainingTimeMode.OveralRemaining;
                MainForm.Settings2.Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime = showOverall;
            }
        }

        public event Action RemainingTimeModeChanged;

        private void HandleShowProgressChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property name triggers this handler. Comparing the result with the cached mode
            // keeps unrelated changes from raising the event.
            var temp = ReadRemainingTimeMode();
            if (temp != _Mode)
            {
                _Mode = temp;
                OnRemainingTimeModeChanged();
            }
        }

        private static RemainingTimeMode ReadRemainingTimeMode()
        {
            if (MainForm.Settings2.Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime)
            {
                return RemainingTimeMode.OveralRemaining;
            }
            return RemainingTimeMode.CurrentLevelRemaining;
        }

        private void OnRemainingTimeModeChanged()
        {
            var handler = RemainingTimeModeChanged;
            if (handler != null) handler();
        }

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= this.HandleShowProgressChanged;
        }
    }
}
