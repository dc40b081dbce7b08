using System;
using System.Drawing;

namespace Geometry
{
    public class GeometryMath
    {
        public const double TwoPi = 2 * Math.PI;

        public const double DegreesToRadians = Math.PI / 180;

        public const double RadiansToDegrees = 180 / Math.PI;

        public static readonly double Sqrt2 = Math.Sqrt(2);

        public const double HalfPi = Math.PI / 2;

        /// <summary>
        /// Computes the distance between a line (p1-p2) and a point (p3)
        /// </summary>
        public static double PointLineDistance3D(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            // |p1−p3|², |p2−p1|² and the dot product of p1−p3 and p2−p1. For p1=(0,0,0),
            // p2=(2,0,0), p3=(1,1,0): (2·4 − (−2)²)/4 = 1, so the distance is 1.
            double pointOffsetSquared = (x1 - x3) * (x1 - x3) + (y1 - y3) * (y1 - y3) + (z1 - z3) * (z1 - z3);
            double lineLengthSquared = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1);
            double dotProduct = (x1 - x3) * (x2 - x1) + (y1 - y3) * (y2 - y1) + (z1 - z3) * (z2 - z1);
            // Lagrange's identity gives |AP|²|AB|² − (AP·AB)² = |AP × AB|², so dividing by |AB|²
            // and taking the root is the distance to the infinite line. When p1 equals p2 the
            // divisor is 0 and the result is NaN.
            return Math.Sqrt((pointOffsetSquared * lineLengthSquared - dotProduct * dotProduct) / lineLengthSquared);
        }

        /// <summary>
        /// Computes the distance between a line (lineStart-lineEnd) and a point, returning 0 when it is not a finite number
        /// </summary>
        public static double SafePointLineDistance(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
        {
            double distance = GeometryMath.PointLineDistance3D(lineStart.X, lineStart.Y, lineStart.Z, lineEnd.X, lineEnd.Y, lineEnd.Z, point.X, point.Y, point.Z);
            // Rounding can make the numerator slightly negative for points on the line, and a
            // zero-length line divides by zero. Both yield NaN or infinity, which is reported here
            // as 0.
            if (double.IsNaN(distance) || double.IsInfinity(distance)) return 0;
            return distance;
        }

        public static double TetrahedronVolume(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double x4, double y4, double z4)
        {
            double abX = x2 - x1;
            double abY = y2 - y1;
            double abZ = z2 - z1;
            double acX = x3 - x1;
            double acY = y3 - y1;
            double acZ = z3 - z1;
            double adX = x4 - x1;
            double adY = y4 - y1;
            double adZ = z4 - z1;
            double crossX = abY * acZ - abZ * acY;
            double crossY = abZ * acX - abX * acZ;
            double crossZ = abX * acY - abY * acX;
            // The absolute scalar triple product is the volume of the parallelepiped, six times
            // the tetrahedron volume.
            return Math.Abs(adX * crossX + adY * crossY + adZ * crossZ) / 6;
        }

        public static double TriangleAngleDegrees(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            double side12 = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));
            double side13 = Math.Sqrt((x1 - x3) * (x1 - x3) + (y1 - y3) * (y1 - y3) + (z1 - z3) * (z1 - z3));
            double side23 = Math.Sqrt((x2 - x3) * (x2 - x3) + (y2 - y3) * (y2 - y3) + (z2 - z3) * (z2 - z3));
            // Law of cosines gives the angle at p2, between sides p2-p1 and p2-p3. A
            // zero-length side gives NaN, and rounding can push the cosine just past ±1, which
            // also gives NaN.
            return RadiansToDegrees * Math.Acos((side23 * side23 + side12 * side12 - side13 * side13) / (2 * side12 * side23));
        }

        /// <summary>
        /// Computes the shortest distance from p to the segment c-d
        /// </summary>
        public static float PointSegmentDistance(PointF p, PointF c, PointF d)
        {
            PointF offset = GeometryMath.ClosestOffsetToSegment(p, c, d);
            return (float) Math.Sqrt((double) (offset.X * offset.X + offset.Y * offset.Y));
        }

        /// <summary>
        /// Computes the vector from the closest point of the segment c-d to p
        /// </summary>
        public static PointF ClosestOffsetToSegment(PointF p, PointF c, PointF d)
        {
            double segmentX = d.X - c.X;
            double segmentY = d.Y - c.Y;
            double offsetX = p.X - c.X;
            double offsetY = p.Y - c.Y;
            // A degenerate segment is a single point, c.
            if (segmentX == 0 && segmentY == 0) return new PointF((float) offsetX, (float) offsetY);
            // fraction is where p projects onto c-d, as a share of its length. Values below 0 clamp
            // to c and values above 1 clamp to d.
            double fraction = (offsetX * segmentX + offsetY * segmentY) / (segmentX * segmentX + segmentY * segmentY);
            if (fraction < 0) return new PointF((float) offsetX, (float) offsetY);
            if (fraction > 1) return new PointF(p.X - d.X, p.Y - d.Y);
            return new PointF((float) (offsetX - fraction * segmentX), (float) (offsetY - fraction * segmentY));
        }

        /// <summary>
        /// Given the parallel segments a-b and c-d, computes a vector perpendicular to them
        /// from the segment a-b to the segment c-d where they overlap.
        /// Returns float.NaN,float.NaN if the segments are not parallel or do not overlap
        /// </summary>
        public static PointF SegmentIntersection(PointF a, PointF b, PointF c, PointF d)
        {
            // The tolerance is fixed at 0.1 degrees.
            if (!GeometryMath.AreSegmentsParallel(a, b, c, d, 0.1)) return new PointF(float.NaN, float.NaN);
            // Each endpoint of one segment is projected onto the other segment in turn. The first
            // one that lands within 0..1 decides the result, so the vector is always measured from
            // a-b toward c-d.
            double t = GeometryMath.ProjectionParameter(c.X, c.Y, a.X, a.Y, b.X, b.Y);
            if (t >= 0 && t <= 1)
            {
                float footX = a.X + (b.X - a.X) * (float) t;
                float footY = a.Y + (b.Y - a.Y) * (float) t;
                return new PointF(c.X - footX, c.Y - footY);
            }
            t = GeometryMath.ProjectionParameter(d.X, d.Y, a.X, a.Y, b.X, b.Y);
            if (t >= 0 && t <= 1)
            {
                float footX = a.X + (b.X - a.X) * (float) t;
                float footY = a.Y + (b.Y - a.Y) * (float) t;
                return new PointF(d.X - footX, d.Y - footY);
            }
            t = GeometryMath.ProjectionParameter(a.X, a.Y, c.X, c.Y, d.X, d.Y);
            if (t >= 0 && t <= 1)
            {
                float footX = c.X + (d.X - c.X) * (float) t;
                float footY = c.Y + (d.Y - c.Y) * (float) t;
                // Here the projection runs onto c-d, so the subtraction is reversed to keep the
                // a-b to c-d direction.
                return new PointF(footX - a.X, footY - a.Y);
            }
            t = GeometryMath.ProjectionParameter(b.X, b.Y, c.X, c.Y, d.X, d.Y);
            if (t >= 0 && t <= 1)
            {
                float footX = c.X + (d.X - c.X) * (float) t;
                float footY = c.Y + (d.Y - c.Y) * (float) t;
                return new PointF(footX - b.X, footY - b.Y);
            }
            return new PointF(float.NaN, float.NaN);
        }

        /// <summary>
        /// Computes whether a point is in a closed polygon
        /// </summary>
        public static bool IsPointInPolygon(PointF P, PointF[] PolyPoints)
        {
            bool inside = false;
            for (int i = 0; i < PolyPoints.Length; i++)
            {
                // j wraps to 0 so the closing edge, from the last point back to the first, is
                // tested too.
                int j = i < PolyPoints.Length - 1 ? i + 1 : 0;
                // The half-open test (≤ below, < above) counts a vertex that two edges share only
                // once. A horizontal edge never passes it, so the division below never sees equal
                // Y values.
                bool crossesUpward = PolyPoints[i].Y <= P.Y && P.Y < PolyPoints[j].Y;
                bool crossesDownward = PolyPoints[j].Y <= P.Y && P.Y < PolyPoints[i].Y;
                // Ray casting to +X: the flag flips for each edge crossed left of its intersection
                // point. An odd count means inside.
                if ((crossesUpward || crossesDownward) && P.X < (PolyPoints[j].X - PolyPoints[i].X) * (P.Y - PolyPoints[i].Y) / (PolyPoints[j].Y - PolyPoints[i].Y) + PolyPoints[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public static float PointDistance(PointF a, PointF b)
        {
            return (float) Math.Sqrt((double) ((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)));
        }

        public static double PositiveAngle(double x, double y)
        {
            double angle;
            if (x != 0)
            {
                if (y == 0)
                {
                    angle = x < 0 ? Math.PI : 0;
                }
                else if (x > 0)
                {
                    angle = Math.Atan(y / x);
                }
                else if (y > 0)
                {
                    angle = Math.PI + Math.Atan(y / x);
                }
                else
                {
                    angle = -Math.PI + Math.Atan(y / x);
                }
            }
            else if (y != 0)
            {
                angle = y < 0 ? -1.5707963267948966 : 1.5707963267948966;
            }
            else
            {
                angle = 0;
            }
            // Maps the (−π, π] result into [0, 2π). For example, (0,−1) gives −π/2 and becomes
            // 3π/2. The origin gives 0.
            if (angle < 0) angle += 6.283185307179586;
            return angle;
        }

        /// <summary>
        /// Given a-b and c-d, determines whether the lines are parallel within a tolerance in degrees.
        /// </summary>
        public static bool AreSegmentsParallel(PointF a, PointF b, PointF c, PointF d, double toleranceDegrees)
        {
            double toleranceRadians = toleranceDegrees * Math.PI / 180;
            double angleAB = Math.Atan2(b.Y - a.Y, b.X - a.X);
            double angleCD = Math.Atan2(d.Y - c.Y, d.X - c.X);
            // Atan2 results lie in (−π, π], so opposite directions differ by about ±π. Those two
            // cases are tested next, which makes the test ignore segment direction.
            if (Math.Abs(angleAB - angleCD) < toleranceRadians) return true;
            if (Math.Abs(angleAB - angleCD - Math.PI) < toleranceRadians) return true;
            return Math.Abs(angleAB - angleCD + Math.PI) < toleranceRadians;
        }

        /// <summary>
        /// Computes how far along a line a point is 
        /// if the line is defined by 2 coordinates and the point is defined by coordinates
        /// </summary>
        public static double ProjectionParameter(double Px, double Py, double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            double lengthSquared = dx * dx + dy * dy;
            // Returns 0 at (x1,y1) and 1 at (x2,y2). For example, P=(1,5) on the line (0,0)-(2,0)
            // gives 0.5. Equal endpoints divide by zero.
            return ((Py - y1) * dy + (Px - x1) * dx) / lengthSquared;
        }

        /// <summary>
        /// See the above
        /// </summary>
        public static double ProjectionFactor(PointF a, PointF b, PointF c)
        {
            // Projects a onto the line through b and c.
            return GeometryMath.ProjectionParameter((double) a.X, (double) a.Y, (double) b.X, (double) b.Y, (double) c.X, (double) c.Y);
        }

        /// <summary>
        /// Compares two points by their X values, then by their Y values
        /// </summary>
        public static int ComparePoints(PointF a, PointF b)
        {
            // The ordering is lexicographic, X first and then Y, so it can be passed as a
            // Comparison<PointF> for sorting.
            if (a.X != b.X) return a.X > b.X ? 1 : -1;
            if (a.Y != b.Y) return a.Y > b.Y ? 1 : -1;
            return 0;
        }
    }
}
