/*
 * Maps a plane through a coordinate system by mapping three points: the origin, the tip of the
 * normal, and Normal × Distance. The new normal is the mapped tip minus the mapped origin. The new
 * distance is the mapped plane point dotted with that normal.
 */
namespace Geometry
{
    public static class TransformExtensions
    {
        public static Geometry.Plane ApplyInverse(this global::ICoordinateSystem coordinateSystem, Geometry.Plane plane)
        {
            var origin = coordinateSystem.Inverse(Geometry.Vector3.Zero());
            var normalEnd = coordinateSystem.Inverse(plane.Normal);
            var pointOnPlane = coordinateSystem.Inverse(plane.Normal * plane.Distance);
            var normal = normalEnd - origin;
            double distance = pointOnPlane * normal;
            // Flipping both signs describes the same plane with a non-negative distance. For
            // example, distance −3 with normal (0,0,1) becomes 3 with (0,0,−1).
            if (distance < 0d)
            {
                distance = -distance;
                normal *= -1d;
            }
            return new Geometry.Plane(normal, distance);
        }

        public static Geometry.Plane ApplyForward(this Geometry.ITransformable coordinateSystem, Geometry.Plane plane)
        {
            var origin = coordinateSystem.Forward(Geometry.Vector3.Zero());
            var normalEnd = coordinateSystem.Forward(plane.Normal);
            var pointOnPlane = coordinateSystem.Forward(plane.Normal * plane.Distance);
            var normal = normalEnd - origin;
            double distance = pointOnPlane * normal;
            if (distance < 0d)
            {
                distance = -distance;
                normal *= -1d;
            }
            return new Geometry.Plane(normal, distance);
        }
    }
}
