using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Defines a set of static functions for mapping points, planes and segments.
    /// </summary>
    public static class ShapeExtensions
    {
        #region Public methods
        /// <summary>
        /// Computes the offset of the transformed point from the transformed origin.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector3 GetOffsetFromOrigin(this ITransformable transform, Vector3 point)
        {
            // Subtracting the transformed origin removes the transform's translation, leaving only
            // its linear part.
            return transform.Forward(point) - transform.Forward(Vector3.Zero());
        }

        /// <summary>
        /// Computes the offset of the inversely transformed point from the inversely transformed origin.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector3 GetDirectionFromOrigin(this ITransformable transform, Vector3 point)
        {
            // The same as GetOffsetFromOrigin but through Inverse, giving the direction in the
            // untransformed frame.
            return transform.Inverse(point) - transform.Inverse(Vector3.Zero());
        }

        /// <summary>
        /// Maps the provided plane and its coordinate system through the transform.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        public static PlaneWithCoordinateSystem MapTriangle(this ITransformable transform, PlaneWithCoordinateSystem plane)
        {
            var originPoint = Vector2.Zero();
            var yPoint = new Vector2(0, 1);
            var xPoint = new Vector2(1, 0);

            // Three plane-local points are pushed through the transform, so scaling or shear
            // carries over to the axis lengths and the angle between them.
            var origin = transform.Forward(plane.ToWorldPoint(originPoint));
            var yAxis = transform.Forward(plane.ToWorldPoint(yPoint)) - origin;
            var xAxis = transform.Forward(plane.ToWorldPoint(xPoint)) - origin;

            // The x axis is passed before the y axis, which must match the Plane and
            // PlaneWithCoordinateSystem constructors' argument order.
            var mappedPlane = new Plane(origin, xAxis, yAxis);
            return new PlaneWithCoordinateSystem(mappedPlane, origin, xAxis, yAxis);
        }

        /// <summary>
        /// Moves the provided plane and its coordinate system to a new origin.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static PlaneWithCoordinateSystem TranslateTriangle(this PlaneWithCoordinateSystem plane, Vector3 origin)
        {
            var originPoint = Vector2.Zero();
            var yPoint = new Vector2(0, 1);
            var xPoint = new Vector2(1, 0);

            // Only the origin moves; the axes are taken from the existing plane unchanged.
            var currentOrigin = plane.ToWorldPoint(originPoint);
            var yAxis = plane.ToWorldPoint(yPoint) - currentOrigin;
            var xAxis = plane.ToWorldPoint(xPoint) - currentOrigin;

            var movedPlane = new Plane(origin, xAxis, yAxis);
            return new PlaneWithCoordinateSystem(movedPlane, origin, xAxis, yAxis);
        }

        /// <summary>
        /// Projects the provided segment onto the plane.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static LineSegment2D ProjectEdge(this PlaneWithCoordinateSystem plane, LineSegment segment)
        {
            return new LineSegment2D(plane.ProjectToPlane(segment.StartPoint), plane.ProjectToPlane(segment.EndPoint));
        }
        #endregion
    }
}
