/*
 * Derives lock, visibility and size flags for a panel from two scale limits: the sound source's
 * layer limits and the document's global sound-source mode. Active layer limits take precedence.
 * Global limits count only when they are active with a bound enabled.
 */
using Licensing;

namespace AudioCoverage
{
    internal class TrackingState : IFlags
    {
        private readonly ScaleLimits layerLimits;
        private readonly ScaleLimits globalLimits;

        public TrackingState(IPanelModel panel, IDocumentState state)
        {
            layerLimits = (panel.Tag as ISoundSourceItem).Layer;
            globalLimits = state.SoundSourcesManager.Mode;
        }

        public bool IsLocked => layerLimits.IsActive || IsGlobalLimitActive();

        public bool IsHidden => GetActiveLimits() != null && GetActiveLimits().UpperLimitEnabled;

        public bool IsSelected => GetActiveLimits() != null && GetActiveLimits().LowerLimitEnabled;

        /// <summary>
        /// Width and Height need active limits; with none, GetActiveLimits returns null and the
        /// read throws. Example: with the layer inactive and the global limits active with only the
        /// upper bound, Width is the global UpperLimit.
        /// </summary>
        public double Width => GetActiveLimits().UpperLimit;

        public double Height => GetActiveLimits().LowerLimit;

        private ScaleLimits GetActiveLimits()
        {
            if (layerLimits.IsActive)
                return layerLimits;
            if (IsGlobalLimitActive())
                return globalLimits;
            return null;
        }

        private bool IsGlobalLimitActive()
        {
            return globalLimits.IsActive && (globalLimits.LowerLimitEnabled || globalLimits.UpperLimitEnabled);
        }
    }
}
