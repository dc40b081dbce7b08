namespace Highlighting
{
    using System.Collections.Generic;
    using System.Linq;
    using s4dgi;
    using global::Geometry;

    /// <summary>
    /// Class implementing a triangle for drawing purposes.
    /// </summary>
    public class VertexTriangle : ITriangleVertices
    {
        private readonly IEnumerable<IGridPoint> vertices;

        /// <summary>
        /// Initializes a new instance of the <see cref="VertexTriangle"/> class.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        public VertexTriangle(IEnumerable<IGridPoint> vertices)
        {
            // The sequence is enumerated twice here and once more for the copy, so it must be
            // re-enumerable.
            ArgumentGuard.ThrowIfNullNamed(vertices, nameof(vertices));
            if (vertices.Count() != 3)
            {
                throw new System.ArgumentException("The triangle needs three points");
            }

            // Copied into a new list so later changes to the caller's sequence do not affect the
            // triangle.
            this.vertices = new List<IGridPoint>(vertices);
        }

        public IEnumerable<IGridPoint> Vertices { get { return this.vertices; } }
    }
}
