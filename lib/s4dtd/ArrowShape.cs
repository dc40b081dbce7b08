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
            Corners = corners;
            Fill = fill;
            Outline = outline;
            Width = width;
            Style = style;
            Ends = ends;
        }

        public ArrowShape(PathGeometry corners, IPaint fill, IPaint outline)
            : this(corners, fill, outline, 0.0, FillMode.sold, LineEnd.None)
        {
        }

        public PathGeometry Corners { get; }

        public double Width { get; set; }

        public FillMode Style { get; }

        public LineEnd Ends { get; }

        public IPaint Fill { get; set; }

        public IPaint Outline { get; set; }

        public Arrow Clone()
        {
            return new ArrowShape(Corners, Fill, Outline, Width, Style, Ends);
        }
    }
}
