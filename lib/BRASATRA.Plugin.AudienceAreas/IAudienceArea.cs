using System.Collections.Generic;

namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// One audience area as triangles in project coordinates, raised to the ear height.
    /// </summary>
    public interface IAudienceArea
    {
        IEnumerable<Triangle> Triangles { get; }
        bool IsActive { get; }
        double EarHeight { get; }
        string Name { get; }
    }
}
