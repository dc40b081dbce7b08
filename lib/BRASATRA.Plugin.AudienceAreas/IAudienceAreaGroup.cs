using System.Collections.Generic;

namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// A named group of audience areas (one audience zone).
    /// </summary>
    public interface IAudienceAreaGroup
    {
        string Name { get; }
        IEnumerable<IAudienceArea> Areas { get; }
    }
}
