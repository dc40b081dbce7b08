using System.Collections.Generic;
using Geometry;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// One audience area: its surface as triangles, the key of its shape and its display name.
    /// </summary>
    public interface hfao
    {
        IList<CurveSegment> Polygons { get; }

        ulong Key { get; }

        string Name { get; }
    }
}
