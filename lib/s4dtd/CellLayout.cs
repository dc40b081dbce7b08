using System;
using Geometry;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// A box where a behaviour takes input (002's matrix cells and group drag tool): the offset of
    /// a world point from the box, zero inside it.
    /// </summary>
    public class CellLayout : Curve
    {
        private readonly BoundingBox box;

        public CellLayout(BoundingBox box, Alignment2 priority, double angle, Alignment2 kind)
        {
            this.box = box;
            Priority = priority;
            Angle = angle;
            Kind = kind;
        }

        public double Angle { get; }

        public Alignment2 Priority { get; }

        public Alignment2 Kind { get; }

        /// <summary>The box is fixed, so it never changes.</summary>
        public event Action Changed
        {
            add { }
            remove { }
        }

        public Point2D Transform(Point2D point)
        {
            double x = Math.Max(box.Min.X, Math.Min(box.Max.X, point.X));
            double y = Math.Max(box.Min.Y, Math.Min(box.Max.Y, point.Y));
            return point - new Point2D(x, y);
        }
    }
}
