using System;
using Geometry;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// A segment where a behaviour takes input (002's snap drag tool puts it on the item's edge):
    /// the offset of a world point from the segment's nearest point. While an end is undefined the
    /// offset is too, and nothing hits.
    /// </summary>
    public class SegmentMarker : Curve
    {
        private Point2D start;

        private Point2D end;

        public SegmentMarker(Point2D start, Point2D end, Alignment2 priority, double angle, Alignment2 kind)
        {
            this.start = start;
            this.end = end;
            Priority = priority;
            Angle = angle;
            Kind = kind;
        }

        public Point2D Start
        {
            get { return start; }
            set { start = value; EventRaiser.Raise(Changed); }
        }

        public Point2D End
        {
            get { return end; }
            set { end = value; EventRaiser.Raise(Changed); }
        }

        public double Angle { get; }

        public Alignment2 Priority { get; }

        public Alignment2 Kind { get; }

        public event Action Changed;

        public Point2D Transform(Point2D point)
        {
            var segment = new Interval(start, end);
            double length = segment.Length;
            if (length == 0d)
            {
                return point - start;
            }
            double along = Math.Max(0d, Math.Min(length, segment.ParameterOf(point)));
            return point - (start + (end - start) * (along / length));
        }
    }
}
