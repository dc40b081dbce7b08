using System;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// The straight segment from <see cref="Start"/> to <see cref="End"/> in the plane (rays,
    /// outline edges, barriers; 002 also calls it Segment2D).
    /// </summary>
    public class Interval
    {
        public Interval(Point2D start, Point2D end)
        {
            Start = start;
            End = end;
        }

        public Point2D Start { get; }

        public Point2D End { get; }

        public double Length => (End - Start).Length;

        /// <summary>
        /// How far along the segment the foot of <paramref name="point"/> lies, measured from Start
        /// toward End: 0 at Start, Length at End, negative before Start.
        /// </summary>
        public double ParameterOf(Point2D point)
        {
            Point2D direction = End - Start;
            Point2D offset = point - Start;
            return (offset.X * direction.X + offset.Y * direction.Y) / Length;
        }

        /// <summary>
        /// The distance from <paramref name="point"/> to the nearest point of the segment.
        /// </summary>
        public double DistanceTo(Point2D point)
        {
            double length = Length;
            if (length == 0d)
                return Start.DistanceTo(point);
            double along = Math.Max(0d, Math.Min(length, ParameterOf(point)));
            return (Start + (End - Start) * (along / length)).DistanceTo(point);
        }

        /// <summary>
        /// True when the two segments cross or touch; the crossing is then written to
        /// <paramref name="intersection"/>. Parallel segments never cross.
        /// </summary>
        public bool TryIntersect(Interval other, ref Point2D intersection)
        {
            Point2D d1 = End - Start;
            Point2D d2 = other.End - other.Start;
            double denominator = d1.X * d2.Y - d1.Y * d2.X;
            if (denominator == 0d)
                return false;
            Point2D offset = other.Start - Start;
            double t = (offset.X * d2.Y - offset.Y * d2.X) / denominator;
            double u = (offset.X * d1.Y - offset.Y * d1.X) / denominator;
            if (t < 0d || t > 1d || u < 0d || u > 1d)
                return false;
            intersection = Start + d1 * t;
            return true;
        }
    }
}
