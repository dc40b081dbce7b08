/*
 * Exposes side-view display options. The four boolean properties read the settings live on each
 * get, so only their change events rely on the subscription. The two pixel distances are read once
 * in the constructor and have no change event. HandleSettingsChanged matches setting names to the
 * four events; the constructor subscribes and Dispose unsubscribes.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel;
    using S4.Core;

    [Export]
    internal class SideViewViewModel : IStatusReader, IDisposable
    {
        private readonly double _MaxPixelDistance;
        private readonly double _MinPixelDistance;

        public SideViewViewModel()
        {
            // The pixel distances below are read only here, so later changes to those settings are
            // not seen by this instance.
            MainForm.Settings2.PropertyChanged += this.HandleSettingsChanged;
            _MinPixelDistance = MainForm.Settings2.LevelPlotMinPixelDistance;
            _MaxPixelDistance = MainForm.Settings2.LevelPlotMaxPixelDistance;
        }

        public bool SoundSourceShowBehind
        {
            get
            {
                return MainForm.Settings2.SideView_SoundSourceShowBehind;
            }
        }

        public bool ShowOriginIndicator
        {
            get
            {
                return MainForm.Settings2.ShowSideOriginIndicator;
            }
        }

        /// <summary>
        /// Raised when SideView_SoundSourceShowBehind is reported changed; consumers then re-read
        /// the property, which reads the setting again.
        /// </summary>
        public event Action SoundSourceShowBehindChanged;

        public bool ShowLevelLines
        {
            get
            {
                return MainForm.Settings2.ShowSideLevelLines;
            }
        }

        public event Action ShowLevelLinesChanged;

        public double MinPixelDistance
        {
            get
            {
                return _MinPixelDistance;
            }
        }

        public double MaxPixelDistance
        {
            get
            {
                return _MaxPixelDistance;
            }
        }

        /// <summary>
        /// Inverted: returns true when the disable flag is false.
        /// </summary>
        public bool ShowAudienceIndicators
        {
            get
            {
                return !MainForm.Settings2.DisableSideViewAudienceAreaFrontBackIndicators;
            }
        }

        public event Action AudienceIndicatorsChanged;

        public event Action OriginIndicatorChanged;

        /// <summary>
        /// Each name check stands alone, and the literals must exactly match the settings property
        /// names; a name that matches none of them raises nothing.
        /// </summary>
        private void HandleSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SideView_SoundSourceShowBehind")
            {
                EventRaiser.Raise(SoundSourceShowBehindChanged);
            }

            if(e.PropertyName == "ShowSideLevelLines")
            {
                EventRaiser.Raise(ShowLevelLinesChanged);
            }

            if(e.PropertyName == "DisableSideViewAudienceAreaFrontBackIndicators")
            {
                // Raised whichever way the disable flag flips, because consumers re-read the
                // negated value.
                EventRaiser.Raise(AudienceIndicatorsChanged);
            }

            if (e.PropertyName == "ShowSideOriginIndicator")
            {
                EventRaiser.Raise(OriginIndicatorChanged);
            }
        }

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= this.HandleSettingsChanged;
        }
    }
}
