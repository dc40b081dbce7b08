/*
 * Maps a plane's origin and the world points of its unit X and Y axes through the rotation's
 * Offset. It then rebuilds the plane and its coordinate system from the moved origin and the two
 * edge vectors.
 */
using Geometry;

namespace Licensing
{
    public static class ShapeTransformExtensions
    {
        public static PlaneWithCoordinateSystem GetBoundingParallelogram(this Rotation constraint, PlaneWithCoordinateSystem bounds)
        {
            var origin = bounds.Origin;
            var xEnd = bounds.ToWorldPoint(new s4co.Point2D(1, 0));
            var yEnd = bounds.ToWorldPoint(new s4co.Point2D(0, 1));

            // Calculate plane coordinates.
            origin = constraint.Offset(origin);
            xEnd = constraint.Offset(xEnd);
            yEnd = constraint.Offset(yEnd);

            // The edge vectors are differences of mapped points, so their lengths and the angle
            // between them are whatever Offset produces.
            var cursor = new Plane(origin, xEnd - origin, yEnd - origin);

            return new PlaneWithCoordinateSystem(cursor, origin, xEnd - origin, yEnd - origin);
        }
    }
}
