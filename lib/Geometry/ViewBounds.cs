using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// A rectangle that tells its listeners when it is set anew (002's view bounds; 020's world bounds,
    /// pixel area and extents of a plot viewport, which 020 calls ObservableRange and Extent).
    /// </summary>
    public class ViewBounds : AnchorFrame
    {
        public ViewBounds(Point2D min, Point2D max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>The smallest box that holds all the points.</summary>
        public ViewBounds(IEnumerable<Point2D> points)
        {
            var all = points.ToList();
            Min = new Point2D(all.Min(p => p.X), all.Min(p => p.Y));
            Max = new Point2D(all.Max(p => p.X), all.Max(p => p.Y));
        }

        /// <summary>A copy of another's corners, which does not follow it.</summary>
        public ViewBounds(AnchorFrame other)
            : this(other.Min, other.Max)
        {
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

        /// <summary>Widens the box, where needed, so that it holds the point.</summary>
        public void Update(Point2D point)
        {
            Set(new Point2D(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y)),
                new Point2D(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y)));
        }
    }
}
