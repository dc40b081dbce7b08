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
            wvqq = points.ToList();
            wvqu = color;
            wvqr = width;
            wvqs = style;
            wvqt = ends;
        }

        public LineShape(IEnumerable<Point2D> points, IPaint color)
            : this(points, color, 0.0, FillMode.sold, LineEnd.None)
        {
        }

        public IReadOnlyList<Point2D> wvqq { get; set; }

        public double wvqr { get; set; }

        public FillMode wvqs { get; set; }

        public LineEnd wvqt { get; set; }

        public IPaint wvqu { get; set; }

        public IDrawable eutz()
        {
            return new LineShape(wvqq, wvqu, wvqr, wvqs, wvqt);
        }
    }
}
