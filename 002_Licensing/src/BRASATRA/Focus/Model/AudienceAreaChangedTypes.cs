/*
 * Bit flags for what changed in an audience area, combined with bitwise OR; All (65534) sets every
 * flag bit except ChangeInProgress.
 */
using System;

namespace BRASATRA.Focus.Model
{
    [Flags]
    public enum AudienceAreaChangedTypes
    {
        None = 0,
        ChangeInProgress = 1,
        Metadata = 2,
        Location = 4,
        Earheight = 8,
        CanBeRemoved = 16,
        ForwardedByAudienceZoneProfile = 4 + 8,        // --> 0000000000001100
        All = 65534
    }
}
