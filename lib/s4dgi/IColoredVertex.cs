using System.Drawing;

namespace s4dgi
{
    /// <summary>
    /// A position in space with its colour.
    /// </summary>
    public interface IColoredVertex
    {
        s4co.Point3D Position { get; }

        Color Color { get; }
    }
}
