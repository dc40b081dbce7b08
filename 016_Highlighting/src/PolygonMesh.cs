/*
 * Exposes a list of vertex positions through the mesh and geometry interfaces. The constructor
 * assigns only the vertex list and keeps the caller's reference rather than a copy. Any changes
 * made to that list through another reference therefore show through Vertices.
 */
namespace Highlighting
{
    using System;
    using System.Collections.Generic;
    using S4.Core;
    using ColorVector = S4.Core.Point3D;
    using s4dgi;

    /// <summary>
    /// Class implementing a mesh built from vertices.
    /// </summary>
    public class PolygonMesh : IPolygonMesh, IGeometry
    {
        private readonly IReadOnlyList<ColorVector> vertices;
        private readonly IReadOnlyList<IReadOnlyList<int>> polygons;
        private readonly IReadOnlyList<ITriangle> triangles;
        private readonly int count;
        private readonly ulong version;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonMesh"/> class.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        public PolygonMesh(IReadOnlyList<ColorVector> vertices)
        {
            // Only the vertex list is assigned here. The other readonly fields keep their default
            // values for the object's lifetime.
            this.vertices = vertices;
        }

        public IReadOnlyList<ColorVector> Vertices { get { return this.vertices; } }

        public IReadOnlyList<IReadOnlyList<int>> Polygons { get { return this.polygons; } }

        public IReadOnlyList<ITriangle> Triangles { get { return this.triangles; } }

        public int Count { get { return this.count; } }

        public ulong Version { get { return this.version; } }

        public event Action Changed;

        public event Action Invalidated;
    }
}
