using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// An open polyline of a scene node (002): its points, paint, width, dashes and caps.
    /// </summary>
    public class LineShape : IDrawable
    {
        public LineShape(IEnumerable<Point2D> points, IPaint color, double width, FillMode style, LineEnd ends)
        {
            Points = points.ToList();
            Color = color;
            Width = width;
            Style = style;
            Ends = ends;
        }

        public LineShape(IEnumerable<Point2D> points, IPaint color)
            : this(points, color, 0.0, FillMode.sold, LineEnd.None)
        {
        }

        public IReadOnlyList<Point2D> Points { get; set; }

        public double Width { get; set; }

        public FillMode Style { get; set; }

        public LineEnd Ends { get; set; }

        public IPaint Color { get; set; }

        public IDrawable Clone()
        {
            return new LineShape(Points, Color, Width, Style, Ends);
        }
    }
}
