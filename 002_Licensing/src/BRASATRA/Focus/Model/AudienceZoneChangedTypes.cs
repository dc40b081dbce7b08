using System;

namespace BRASATRA.Focus.Model
{
    [Flags]
    public enum AudienceZoneChangedTypes
    {
        None = 0,
        ChangeInProgress = 1,
        Metadata = 2,
        Position = 4,
        Orientation = 8,
        Size = 16,
        Profile = 32,
        // This indicates that a profile area was removed, so it cannot be forwarded.
        ProfileAreaRemoved = 64,
        /// <summary>
        /// All is 65534, which excludes ChangeInProgress.
        /// </summary>
        All = 65534
    }
}
