using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Angle2 = global::Geometry.Angle2;

namespace Licensing
{
    /// <summary>
    /// Contains math utility functions for points, lines, circles and paths.
    /// </summary>
    internal class Geometry
    {
        /// <summary>
        /// Gets the distance between two points
        /// </summary>
        /// <param name="first">Point P1</param>
        /// <param name="second">Point P2</param>
        /// <returns>Distance between P1 and P2</returns>
        public static double Distance(Paths.Point3D first, Paths.Point3D second)
        {
            // Squared components are summed directly; for example (3,4,0) minus the origin gives
            // the square root of 9+16+0, which is 5.
            Paths.Point3D difference = first - second;
            return System.Math.Sqrt(difference.X * difference.X + difference.Y * difference.Y + difference.Z * difference.Z);
        }

        #region Orthogonal functions

        /// <summary>
        /// Projects a point onto the axis given by an origin and a unit vector.
        /// </summary>
        /// <param name="pointX">Point X</param>
        /// <param name="pointY">Point Y</param>
        /// <param name="pointZ">Point Z, returned as Y of the result</param>
        /// <param name="originX">Axis origin X</param>
        /// <param name="originY">Axis origin Y</param>
        /// <param name="axis">Unit vector of the axis</param>
        /// <returns>The distance along the axis as X and the point's Z as Y</returns>
        public static PointF ProjectPointOnAxis(double pointX, double pointY, double pointZ, double originX, double originY, Angle2 axis)
        {
            double x = pointX - originX; /* Distance in x */
            double y = pointY - originY; /* Distance in y */
            // The direction of the offset is built from (y, x), so Radians is compared as the same
            // kind of angle as the axis.
            Angle2 direction = new Angle2(y, x);

            // Signed projection: |offset| times the cosine of the angle between the offset and the
            // axis. A point behind the origin along the axis gives a negative X. Z passes through
            // unchanged as the Y of the result.
            return new PointF((float)(System.Math.Sqrt(x * x + y * y) * System.Math.Cos(direction.Radians - axis.Radians)), (float)pointZ);
        }
        /// <summary>
        /// Intersects a line through a point P1 with direction U with the segment P2-P3
        /// </summary>
        /// <param name="pointX">P1.X</param>
        /// <param name="pointY">P1.Y</param>
        /// <param name="direction">U</param>
        /// <param name="startX">P2.X</param>
        /// <param name="startY">P2.Y</param>
        /// <param name="endX">P3.X</param>
        /// <param name="endY">P3.Y</param>
        /// <returns>The intersection point, or NaN if it does not lie on the segment</returns>
        public static PointF IntersectSegmentLine(double pointX, double pointY, Angle2 direction, double startX, double startY, double endX, double endY)
        {
            double deltaX = endX - startX;
            double deltaY = endY - startY;

            // t2 is the parameter along P2-P3. NaN means the line runs parallel to the segment
            // within the 0.001 tolerance used by ComputeLineParameter.
            double t2 = Geometry.ComputeLineParameter(pointX, pointY, direction, startX, startY, endX, endY);
            // The endpoints are included, so t2 of exactly 0 or 1 still counts as a hit.
            if (double.IsNaN(t2) || t2 < 0 || t2 > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }

            /* Point of Intersection */
            return new PointF((float)(startX + t2 * deltaX), (float)(startY + t2 * deltaY));
        }
        /// <summary>
        /// Intersects two segments defined by points and gets the intersection point
        /// </summary>
        /// <param name="start1">Start of the first segment</param>
        /// <param name="end1">End of the first segment</param>
        /// <param name="start2">Start of the second segment</param>
        /// <param name="end2">End of the second segment</param>
        /// <returns>The intersection point, or NaN if there is none</returns>
        public static PointF IntersectSegments(PointF start1, PointF end1, PointF start2, PointF end2)
        {
            // This branch handles segments that the comparison reports as near parallel within
            // 0.1. Here a single crossing cannot be solved, so shared or overlapping endpoints are
            // tested instead.
            if (global::Geometry.GeometryMath.AreSegmentsParallel(start1, end1, start2, end2, 0.1) == true)
            {
                // The comparison is called twice with the same arguments: once for the tolerance
                // check and once to get the parameter. Strict bounds of 0 and 1 exclude points
                // that sit exactly on an endpoint of the other segment.
                if (global::Geometry.GeometryMath.PointSegmentDistance(start2, start1, end1) < 0.001)
                {
                    var parameter = global::Geometry.GeometryMath.ProjectionFactor(start2, start1, end1);
                    if (parameter > 0 && parameter < 1)
                    {
                        return start2;
                    }
                }

                if (global::Geometry.GeometryMath.PointSegmentDistance(end2, start1, end1) < 0.001)
                {
                    var parameter = global::Geometry.GeometryMath.ProjectionFactor(end2, start1, end1);
                    if (parameter > 0 && parameter < 1)
                    {
                        return end2;
                    }
                }

                if (global::Geometry.GeometryMath.PointSegmentDistance(start1, start2, end2) < 0.001)
                {
                    var parameter = global::Geometry.GeometryMath.ProjectionFactor(start1, start2, end2);
                    if (parameter > 0 && parameter < 1)
                    {
                        return start1;
                    }
                }

                if (global::Geometry.GeometryMath.PointSegmentDistance(end1, start2, end2) < 0.001)
                {
                    var parameter = global::Geometry.GeometryMath.ProjectionFactor(end1, start2, end2);
                    if (parameter > 0 && parameter < 1)
                    {
                        return end1;
                    }
                }

                // Near-parallel segments with no endpoint lying inside the other segment never
                // intersect.
                return new PointF(float.NaN, float.NaN);
            }

            double y = end1.Y - start1.Y;
            double x = end1.X - start1.X;

            double deltaY = end2.Y - start2.Y;
            double b = end2.X - start2.X;

            Angle2 unitX = new Angle2(y, x), unitY = new Angle2(deltaY, b);
            // Solving from both sides requires each parameter to lie within [0, 1]. A crossing
            // that exists on only one of the infinite lines is rejected.
            double t2 = Geometry.ComputeLineParameter(start1.X, start1.Y, unitX, start2.X, start2.Y, end2.X, end2.Y);
            if (double.IsNaN(t2) || t2 < 0 || t2 > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }

            double t1 = Geometry.ComputeLineParameter(start2.X, start2.Y, unitY, start1.X, start1.Y, end1.X, end1.Y);
            if (double.IsNaN(t1) || t1 < 0 || t1 > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }

            // The point is built from the second segment and t2. t1 is used only to confirm that
            // the crossing lies on the first segment.
            return new PointF((float)(start2.X + t2 * b), (float)(start2.Y + t2 * deltaY));
        }
        /// <summary>
        /// Solves the linear equation for a point on a line
        /// </summary>
        /// <param name="pointX">Point X</param>
        /// <param name="pointY">Point Y</param>
        /// <param name="direction">Unit vector</param>
        /// <param name="startX">Line point X</param>
        /// <param name="startY">Line point Y</param>
        /// <param name="endX">Line point + vector.X</param>
        /// <param name="endY">Line point + vector.Y</param>
        /// <returns>The parameter along the line, or NaN if it cannot be determined</returns>
        public static double ComputeLineParameter(double pointX, double pointY, Angle2 direction, double startX, double startY, double endX, double endY)
        {
            double deltaX = endX - startX;
            double y = endY - startY;

            // Cannot determine
            double z = direction.Sine * deltaX - direction.Cosine * y;
            // z is the 2D cross product of the unit direction and the segment vector. Below 0.001
            // the two are treated as parallel and no parameter is returned.
            if (System.Math.Abs(z) < 0.001)
            {
                return double.NaN;
            }

            // The result is in units of the end minus start vector, so 0 is the start point and 1
            // is the end point.
            double t1 = (direction.Cosine * (startY - pointY) + direction.Sine * (pointX - startX)) / z;
            return t1;
        }

        #region Circle and line intersections

        public static List<PointF> CircleLineIntersections(double pointX, double pointY, Angle2 direction, double centerX, double centerY, double radius, Angle2 startAngle, Angle2 endAngle)
        {
            // Both limits start from the same value derived from startAngle. The sign of
            // endAngle.Degrees decides which limit is combined with endAngle.
            Angle2 leftEndUnit = startAngle.Copy();
            Angle2 rightEndUnit = startAngle.Copy();
            if (!endAngle.Clamped && endAngle.Degrees < 0d)
            {
                rightEndUnit.Add(endAngle);
            }
            else
            {
                leftEndUnit.Add(endAngle);
            }

            // This flag is set on the local copy of the argument after the arc limits have been
            // derived from it.
            endAngle.Clamped = true;
            //X = P1.X + A * v.X;  Y = P1.Y + A * v.Y;   Select the A for the lowest Y, must be > 0
            //(x − h)² + (y − k)² = r². Insert X and Y for
            //A² * (v.X² + v.Y²) + A * (2 * (P1.X − P3.X) * v.X + 2 * (P1.Y - P3.Y) * v.Y) + (P3.X² + P3.Y² + P1.X² + P1.Y² - 2(P3.X * P1.X + P3.Y * P1.Y) - r²) = 0
            double directionX = direction.Cosine;
            double directionY = direction.Sine;
            double secondX = pointX + directionX;
            double secondY = pointY + directionY;
            // The quadratic term is 1 because the direction is treated as a unit vector, so |v|² =
            // 1.
            double a1 = 1;
            // secondX - pointX equals the direction component, so this is 2·v·(P1 - C).
            double a2 = 2 * ((secondX - pointX) * (pointX - centerX) + (secondY - pointY) * (pointY - centerY));
            double a3 = centerX * centerX + centerY * centerY + pointX * pointX + pointY * pointY - 2 * (centerX * pointX + centerY * pointY) - radius * radius;

            List<PointF> intersections = new List<PointF>();

            // A negative discriminant means the line misses the full circle, and an empty list is
            // returned. A zero discriminant gives the same tangent point twice, and it may be
            // added twice.
            double discriminant = a2 * a2 - 4 * a1 * a3;
            if (discriminant < 0)
            {
                return intersections;
            }

            // Dividing by 2 and then multiplying by a1 gives the right result only because a1 is
            // 1.
            double root1 = (-a2 + System.Math.Sqrt(discriminant)) / 2 * a1;
            double root2 = (-a2 - System.Math.Sqrt(discriminant)) / 2 * a1;

            PointF firstIntersection = new PointF((float)(pointX + root1 * directionX), (float)(pointY + root1 * directionY));
            PointF secondIntersection = new PointF((float)(pointX + root2 * directionX), (float)(pointY + root2 * directionY));

            Angle2 leftIntersectionUnit = new Angle2(firstIntersection.Y - centerY, firstIntersection.X - centerX);
            Angle2 rightIntersectionUnit = new Angle2(secondIntersection.Y - centerY, secondIntersection.X - centerX);
            // A point is kept when its angle lies between the two arc limits. The second clause
            // handles an arc that wraps, where the left limit sorts below the right limit.
            if (leftIntersectionUnit > rightEndUnit && leftIntersectionUnit < leftEndUnit || leftEndUnit < rightEndUnit && (leftIntersectionUnit > rightEndUnit || leftIntersectionUnit < leftEndUnit))
            {
                intersections.Add(firstIntersection);
            }

            if (rightIntersectionUnit > rightEndUnit && rightIntersectionUnit < leftEndUnit || leftEndUnit < rightEndUnit && (rightIntersectionUnit > rightEndUnit || rightIntersectionUnit < leftEndUnit))
            {
                intersections.Add(secondIntersection);
            }

            return intersections;
        }

        #endregion

        #endregion

        #region Sub Functions - End Curves

        /// <summary>
        /// Extends the end point of a two point path up to the bounds of a rectangle.
        /// </summary>
        /// <param name="path">The path with start and end point</param>
        /// <param name="bounds">The rectangle to reach</param>
        /// <param name="addMargin">Whether to keep a small margin beyond the start point</param>
        /// <returns>The adjusted path</returns>
        public static GraphicsPath AdjustPathEndpoints(GraphicsPath path, RectangleF bounds, bool addMargin)
        {
            // Gets distance X, starting and ending point
            PointF[] points = path.PathPoints;

            // Only the first two path points are used. The path must hold at least two points, or
            // the indexing throws.
            PointF start = points[0], end = points[1];

            // The margin is 2% of the larger side of the bounds. For example, bounds of 500 by 200
            // give a margin of 10.
            float margin = addMargin ? (System.Math.Max(bounds.Width, bounds.Height) / 50f) : 0;

            // The X limit is chosen by direction of travel: the left bound for a leftward path and
            // the right bound otherwise. The end is never pulled back inside the margin around the
            // start.
            if (points[0].X > points[1].X)
            {
                end.X = (float)System.Math.Max(end.X, System.Math.Min(bounds.X, start.X - margin));
            }
            else
            {
                end.X = (float)System.Math.Min(end.X, System.Math.Max(bounds.X + bounds.Width, start.X + margin));
            }

            if (System.Math.Abs(points[1].X - points[0].X) > 0.001)
            {
                // Y is recomputed on the original line through the start, using the slope of the
                // original points. Vertical lines, with an X difference of 0.001 or less, keep
                // their Y.
                end.Y = (end.X - start.X) * (points[1].Y - points[0].Y) / (points[1].X - points[0].X) + start.Y;
            }

            // Y is clamped second. X is then recomputed from the final Y, so the end stays on the
            // line when the Y bound is tighter than the X bound.
            if (points[0].Y > points[1].Y)
            {
                end.Y = (float)System.Math.Max(end.Y, System.Math.Min(bounds.Y, start.Y - margin));
            }
            else
            {
                end.Y = (float)System.Math.Min(end.Y, System.Math.Max(bounds.Y + bounds.Height, start.Y + margin));
            }

            if (System.Math.Abs(points[1].Y - points[0].Y) > 0.001)
            {
                end.X = (end.Y - start.Y) * (points[1].X - points[0].X) / (points[1].Y - points[0].Y) + start.X;
            }

            // Both points use path type 1, which is a line point; the start is written as a line
            // point as well.
            return new GraphicsPath(new PointF[] { start, end }, new byte[] { 1, 1 });
        }
        /// <summary>
        /// Builds an arrow shaped path around a point, pointing along a unit vector
        /// </summary>
        /// <param name="origin">Origin point</param>
        /// <param name="direction">Unit vector</param>
        /// <param name="length">Length</param>
        /// <returns>The arrow path</returns>
        public static GraphicsPath BuildChevronPath(PointF origin, Angle2 direction, double length)
        {
            GraphicsPath path = new GraphicsPath();

            // The back point sits two lengths behind the origin and the front point two lengths
            // ahead. The side points sit one length to either side, along the perpendicular (Sine,
            // -Cosine).
            float backX = (float)(origin.X - 2 * length * direction.Cosine), backY = (float)(origin.Y - 2 * length * direction.Sine);
            float x = origin.X, y = origin.Y;
            float frontX = (float)(x + 2 * length * direction.Cosine), frontY = (float)(y + 2 * length * direction.Sine);
            float rightX = (float)(x + length * direction.Sine), rightY = (float)(y - length * direction.Cosine);
            float leftX = (float)(x - length * direction.Sine), leftY = (float)(y + length * direction.Cosine);

            // The first four lines form the closed arrow outline. The fifth line continues from
            // the origin as a stem of two lengths ahead.
            path.AddLine(x, y, leftX, leftY);
            path.AddLine(leftX, leftY, backX, backY);
            path.AddLine(backX, backY, rightX, rightY);
            path.AddLine(rightX, rightY, x, y);

            path.AddLine(x, y, frontX, frontY);
            return path;
        }

        #endregion

        #region Rotation

        /// <summary>
        /// Rotation of a 2d point around the origin.
        /// </summary>
        /// <param name="x">Point to rotate X</param>
        /// <param name="y">Point to rotate Y</param>
        /// <param name="rotation">Rotation unit</param>
        /// <returns>The rotated point</returns>
        public static double[] RotateVector(double x, double y, Angle2 rotation)
        {
            // This is a standard 2D rotation with Cosine and Sine. For
            // example, (1,0) rotated by 90° gives (0,1).
            return new double[]
            {
                x * rotation.Cosine - y * rotation.Sine,
                x * rotation.Sine + y * rotation.Cosine
            };
        }

        /// <summary>
        /// Rotates a point in the vertical plane along an axis through the origin, keeping its offset across the axis.
        /// </summary>
        /// <param name="point">Point to rotate</param>
        /// <param name="axis">Axis unit</param>
        /// <param name="rotation">Rotation unit</param>
        /// <returns>The rotated point</returns>
        public static Paths.Point3D TransformOffset(Paths.Point3D point, Angle2 axis, Angle2 rotation)
        {
            // Only the along-axis distance and the height are rotated. The offset across the axis
            // is kept by subtracting the projected part and adding back the rotated part.
            PointF projected = Geometry.ProjectPointOnAxis(point.X, point.Y, point.Z, 0d, 0d, axis);
            // The rotation happens in the vertical plane made of the distance along the axis and
            // Z.
            double[] rotated = Geometry.RotateVector(projected.X, point.Z, rotation);

            return new Paths.Point3D(
                rotated[0] * axis.Cosine + point.X - projected.X * axis.Cosine,
                rotated[0] * axis.Sine + point.Y - projected.X * axis.Sine,
                rotated[1]);
        }
        /// <summary>
        /// Rotates a point in the vertical plane along an axis through the origin, keeping its offset across the axis.
        /// </summary>
        /// <param name="x">Point to rotate X</param>
        /// <param name="y">Point to rotate Y</param>
        /// <param name="z">Point to rotate Z</param>
        /// <param name="axis">Axis unit</param>
        /// <param name="rotation">Rotation unit</param>
        /// <returns>The rotated point as X, Y and Z</returns>
        public static double[] TransformOffsetValues(double x, double y, double z, Angle2 axis, Angle2 rotation)
        {
            double[] rotatedPoint = new double[3];
            // Same as TransformOffset, but it works on raw components and returns X, Y and Z in an
            // array.
            PointF projected = Geometry.ProjectPointOnAxis(x, y, z, 0d, 0d, axis);
            double[] rotated = Geometry.RotateVector(projected.X, z, rotation);

            rotatedPoint[0] = rotated[0] * axis.Cosine + x - projected.X * axis.Cosine;
            rotatedPoint[1] = rotated[0] * axis.Sine + y - projected.X * axis.Sine;
            rotatedPoint[2] = rotated[1];
            return rotatedPoint;
        }

        #endregion
    }
}
