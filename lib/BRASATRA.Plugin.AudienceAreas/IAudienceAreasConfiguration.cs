using System.Collections.Generic;

namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// All audience areas of a project, flat and by group; both hold the same area objects.
    /// </summary>
    public interface IAudienceAreasConfiguration
    {
        IEnumerable<IAudienceArea> Areas { get; }
        IEnumerable<IAudienceAreaGroup> Groups { get; }
    }
}
