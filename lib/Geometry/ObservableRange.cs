using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// A rectangle that tells its listeners when it is set anew (020's world bounds, pixel area and
    /// extents of a plot viewport; 020 also calls it Extent, and its event vxcp).
    /// </summary>
    public class ObservableRange
    {
        public ObservableRange(Point2D min, Point2D max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>The smallest box that holds all the points.</summary>
        public ObservableRange(IEnumerable<Point2D> points)
        {
            var all = points.ToList();
            Min = new Point2D(all.Min(p => p.X), all.Min(p => p.Y));
            Max = new Point2D(all.Max(p => p.X), all.Max(p => p.Y));
        }

        public Point2D Min { get; private set; }

        public Point2D Max { get; private set; }

        public double Width => Max.X - Min.X;

        public double Height => Max.Y - Min.Y;

        public event Action Changed;

        public void Set(Point2D min, Point2D max)
        {
            Min = min;
            Max = max;
            Changed?.Invoke();
        }
    }
}
