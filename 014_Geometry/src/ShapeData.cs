using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// Represents a triangle mesh in 2D space.
    /// </summary>
    public class ShapeData : IResultSet
    {
        /// <summary>
        /// Stores the vertices of the mesh.
        /// </summary>
        public IList<Vector2> Records { get; private set; }

        /// <summary>
        /// Stores the vertex index triples of the triangles which make-up the mesh.
        /// </summary>
        public IEnumerable<IntTriple> Items { get; private set; }

        /// <summary>
        /// The lists are kept by reference, not copied, so later changes by the caller show through
        /// this instance.
        /// </summary>
        public ShapeData(IList<Vector2> vertices, IEnumerable<IntTriple> triangles)
        {
            this.Records = vertices;
            this.Items = triangles;
        }
    }
}
