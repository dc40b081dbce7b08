using Geometry;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A closed polygon of a scene node, filled and outlined (002's arrow heads, flags and frames);
    /// 002 changes the width and paints of a shown one (a flag's hover, a theme change).
    /// </summary>
    public class ArrowShape : Arrow
    {
        public ArrowShape(PathGeometry corners, IPaint fill, IPaint outline, double width, FillMode style, LineEnd ends)
        {
            egpm = corners;
            egpq = fill;
            egpr = outline;
            egpn = width;
            egpo = style;
            egpp = ends;
        }

        public ArrowShape(PathGeometry corners, IPaint fill, IPaint outline)
            : this(corners, fill, outline, 0.0, FillMode.sold, LineEnd.None)
        {
        }

        public PathGeometry egpm { get; }

        public double egpn { get; set; }

        public FillMode egpo { get; }

        public LineEnd egpp { get; }

        public IPaint egpq { get; set; }

        public IPaint egpr { get; set; }

        public Arrow okuc()
        {
            return new ArrowShape(egpm, egpq, egpr, egpn, egpo, egpp);
        }
    }
}
