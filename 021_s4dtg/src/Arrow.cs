using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A closed polygon, filled and outlined, of a scene node (002's ArrowShape; 020 and 022 call it
    /// epgy); Clone() gives a copy.
    /// </summary>
    public interface Arrow
    {
        PathGeometry Corners { get; }

        double Width { get; }

        FillMode Style { get; }

        LineEnd Ends { get; }

        IPaint Fill { get; }

        IPaint Outline { get; }

        Arrow Clone();
    }
}
