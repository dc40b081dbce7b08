using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A closed polygon, filled and outlined, of a scene node; okuc() gives a copy.
    /// </summary>
    public interface epgy
    {
        PathGeometry egpm { get; }

        double egpn { get; }

        FillMode egpo { get; }

        IPaint egpq { get; }

        IPaint egpr { get; }

        epgy okuc();
    }
}
