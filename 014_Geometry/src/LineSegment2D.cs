using System;

namespace Geometry
{
    /// <summary>
    /// Segment between two 2D points.
    /// </summary>
    public class LineSegment2D
    {
        public LineSegment2D(Vector2 start, Vector2 end)
        {
            Start = start;
            End = end;
        }

        public Vector2 Start { get; }
        public Vector2 End { get; }

        public double SquaredLength { get { return (End - Start).LengthSquared; } }
        public double Length { get { return Math.Sqrt(SquaredLength); } }

        /// <summary>
        /// Distance from Start to the point's projection on the line, measured along the segment:
        /// 0 at Start, Length at End, outside that range beyond the ends.
        /// </summary>
        public double ParameterOf(Vector2 point)
        {
            return (point - Start) * (End - Start) / Length;
        }

        /// <summary>
        /// Distance from the point to the nearest point of the segment.
        /// </summary>
        public double DistanceTo(Vector2 point)
        {
            double length = Length;
            if (length == 0) { return point.Distance(Start); }
            double t = Math.Max(0, Math.Min(length, ParameterOf(point))) / length;
            return point.Distance(Start + (End - Start) * t);
        }

        /// <summary>
        /// True when the two segments cross or touch; the crossing point is then written to
        /// intersection. Parallel segments give false.
        /// </summary>
        public bool Intersect(LineSegment2D other, ref Vector2 intersection)
        {
            Vector2 d1 = End - Start;
            Vector2 d2 = other.End - other.Start;
            double denominator = d1.X * d2.Y - d1.Y * d2.X;
            if (denominator == 0) { return false; }
            Vector2 offset = other.Start - Start;
            double t = (offset.X * d2.Y - offset.Y * d2.X) / denominator;
            double u = (offset.X * d1.Y - offset.Y * d1.X) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1) { return false; }
            intersection = Start + d1 * t;
            return true;
        }
    }
}
