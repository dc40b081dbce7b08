using System.Collections.Generic;

namespace Licensing
{
    internal interface IBatchSink
    {
        /// <summary>
        /// Takes concrete lists: the sources, and the zones whose areas it lists.
        /// </summary>
        void SetSoundSources(System.Collections.Generic.List<ISoundSourceItem> soundSources);
        void SetAudienceZones(System.Collections.Generic.List<AudienceZone> zones);
    }
}
