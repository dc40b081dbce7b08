using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A closed polygon, filled and outlined, of a scene node (002's ArrowShape; 020 and 022 call it
    /// epgy); okuc() gives a copy.
    /// </summary>
    public interface Arrow
    {
        PathGeometry egpm { get; }

        double egpn { get; }

        FillMode egpo { get; }

        LineEnd egpp { get; }

        IPaint egpq { get; }

        IPaint egpr { get; }

        Arrow okuc();
    }
}
