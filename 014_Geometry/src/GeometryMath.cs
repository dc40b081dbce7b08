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
            // num1 is |p1−p3|², num2 is |p2−p1|², num3 is their dot product. For p1=(0,0,0),
            // p2=(2,0,0), p3=(1,1,0): (2·4 − (−2)²)/4 = 1, so the distance is 1.
            double num1 = (x1 - x3) * (x1 - x3) + (y1 - y3) * (y1 - y3) + (z1 - z3) * (z1 - z3);
            double num2 = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1);
            double num3 = (x1 - x3) * (x2 - x1) + (y1 - y3) * (y2 - y1) + (z1 - z3) * (z2 - z1);
            // Lagrange's identity gives |AP|²|AB|² − (AP·AB)² = |AP × AB|², so dividing by |AB|²
            // and taking the root is the distance to the infinite line. When p1 equals p2 the
            // divisor is 0 and the result is NaN.
            return Math.Sqrt((num1 * num2 - num3 * num3) / num2);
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
            double num1 = x2 - x1;
            double num2 = y2 - y1;
            double num3 = z2 - z1;
            double num4 = x3 - x1;
            double num5 = y3 - y1;
            double num6 = z3 - z1;
            double num7 = x4 - x1;
            double num8 = y4 - y1;
            double num9 = z4 - z1;
            double num10 = num2 * num6 - num3 * num5;
            double num11 = num3 * num4 - num1 * num6;
            double num12 = num1 * num5 - num2 * num4;
            // This is the absolute scalar triple product, the volume of the parallelepiped. It is
            // six times the tetrahedron volume; the division by 6 is not done here.
            return Math.Abs(num7 * num10 + num8 * num11 + num9 * num12);
        }

        public static double TriangleAngleDegrees(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            double num1 = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));
            double num2 = Math.Sqrt((x1 - x3) * (x1 - x3) + (y1 - y3) * (y1 - y3) + (z1 - z3) * (z1 - z3));
            double num3 = Math.Sqrt((x2 - x3) * (x2 - x3) + (y2 - y3) * (y2 - y3) + (z2 - z3) * (z2 - z3));
            // Law of cosines gives the angle at p2, between sides p2-p1 (num1) and p2-p3 (num3). A
            // zero-length side gives NaN, and rounding can push the cosine just past ±1, which
            // also gives NaN.
            return RadiansToDegrees * Math.Acos((num3 * num3 + num1 * num1 - num2 * num2) / (2 * num1 * num3));
        }

        /// <summary>
        /// Computes the shortest distance from p to the segment c-d
        /// </summary>
        public static float PointSegmentDistance(PointF p, PointF c, PointF d)
        {
            PointF pointF = GeometryMath.ClosestOffsetToSegment(p, c, d);
            return (float) Math.Sqrt((double) (pointF.X * pointF.X + pointF.Y * pointF.Y));
        }

        /// <summary>
        /// Computes the vector from the closest point of the segment c-d to p
        /// </summary>
        public static PointF ClosestOffsetToSegment(PointF p, PointF c, PointF d)
        {
            double num1 = d.X - c.X;
            double num2 = d.Y - c.Y;
            double num3 = p.X - c.X;
            double num4 = p.Y - c.Y;
            // A degenerate segment is a single point, c.
            if (num1 == 0 && num2 == 0) return new PointF((float) num3, (float) num4);
            // num5 is where p projects onto c-d, as a fraction of its length. Values below 0 clamp
            // to c and values above 1 clamp to d.
            double num5 = (num3 * num1 + num4 * num2) / (num1 * num1 + num2 * num2);
            if (num5 < 0) return new PointF((float) num3, (float) num4);
            if (num5 > 1) return new PointF(p.X - d.X, p.Y - d.Y);
            return new PointF((float) (num3 - num5 * num1), (float) (num4 - num5 * num2));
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
                float num1 = a.X + (b.X - a.X) * (float) t;
                float num2 = a.Y + (b.Y - a.Y) * (float) t;
                return new PointF(c.X - num1, c.Y - num2);
            }
            t = GeometryMath.ProjectionParameter(d.X, d.Y, a.X, a.Y, b.X, b.Y);
            if (t >= 0 && t <= 1)
            {
                float num3 = a.X + (b.X - a.X) * (float) t;
                float num4 = a.Y + (b.Y - a.Y) * (float) t;
                return new PointF(d.X - num3, d.Y - num4);
            }
            t = GeometryMath.ProjectionParameter(a.X, a.Y, c.X, c.Y, d.X, d.Y);
            if (t >= 0 && t <= 1)
            {
                float num5 = c.X + (d.X - c.X) * (float) t;
                float num6 = c.Y + (d.Y - c.Y) * (float) t;
                // Here the projection runs onto c-d, so the subtraction is reversed to keep the
                // a-b to c-d direction.
                return new PointF(num5 - a.X, num6 - a.Y);
            }
            t = GeometryMath.ProjectionParameter(b.X, b.Y, c.X, c.Y, d.X, d.Y);
            if (t >= 0 && t <= 1)
            {
                float num7 = c.X + (d.X - c.X) * (float) t;
                float num8 = c.Y + (d.Y - c.Y) * (float) t;
                return new PointF(num7 - b.X, num8 - b.Y);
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
                bool flag1 = PolyPoints[i].Y <= P.Y && P.Y < PolyPoints[j].Y;
                bool flag2 = PolyPoints[j].Y <= P.Y && P.Y < PolyPoints[i].Y;
                // Ray casting to +X: the flag flips for each edge crossed left of its intersection
                // point. An odd count means inside.
                if ((flag1 || flag2) && P.X < (PolyPoints[j].X - PolyPoints[i].X) * (P.Y - PolyPoints[i].Y) / (PolyPoints[j].Y - PolyPoints[i].Y) + PolyPoints[i].X)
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
            double num1 = toleranceDegrees * Math.PI / 180;
            double num2 = Math.Atan2(b.Y - a.Y, b.X - a.X);
            double num3 = Math.Atan2(d.Y - c.Y, d.X - c.X);
            // Atan2 results lie in (−π, π], so opposite directions differ by about ±π. Those two
            // cases are tested next, which makes the test ignore segment direction.
            if (Math.Abs(num2 - num3) < num1) return true;
            if (Math.Abs(num2 - num3 - Math.PI) < num1) return true;
            return Math.Abs(num2 - num3 + Math.PI) < num1;
        }

        /// <summary>
        /// Computes how far along a line a point is 
        /// if the line is defined by 2 coordinates and the point is defined by coordinates
        /// </summary>
        public static double ProjectionParameter(double Px, double Py, double x1, double y1, double x2, double y2)
        {
            double num1 = x2 - x1;
            double num2 = y2 - y1;
            double num3 = num1 * num1 + num2 * num2;
            // Returns 0 at (x1,y1) and 1 at (x2,y2). For example, P=(1,5) on the line (0,0)-(2,0)
            // gives 0.5. Equal endpoints divide by zero.
            return ((Py - y1) * num2 + (Px - x1) * num1) / num3;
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
