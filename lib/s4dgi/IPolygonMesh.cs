using System.Collections.Generic;

namespace s4dgi
{
    /// <summary>
    /// A mesh: its vertices, its polygons as lists of vertex indices, and its triangles.
    /// </summary>
    public interface IPolygonMesh
    {
        IReadOnlyList<s4co.Point3D> Vertices { get; }

        IReadOnlyList<IReadOnlyList<int>> Polygons { get; }

        IReadOnlyList<ITriangle> Triangles { get; }
    }
}
