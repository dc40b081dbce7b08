using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// The corners of a 2-D outline, in order (002's PointExtensions; the corners of 022's filled
    /// areas and polygons, which call it fwob): Count is their number.
    /// </summary>
    public class PathGeometry
    {
        private readonly Point2D[] points;

        public PathGeometry(IEnumerable<Point2D> points)
        {
            this.points = points.ToArray();
        }

        public int Count => points.Length;

        public Point2D this[int index] => points[index];
    }
}
