using System.Collections.Generic;

namespace s4dgi
{
    /// <summary>
    /// A triangle on the pixel grid, to be drawn.
    /// </summary>
    public interface ITriangleVertices
    {
        IEnumerable<IGridPoint> Vertices { get; }
    }
}
