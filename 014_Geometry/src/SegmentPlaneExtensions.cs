/*
 * Finds where a line segment crosses a plane by comparing the signed distances of its endpoints
 * (n·p − Distance) and interpolating between them. IntersectSegment reports Third when the segment
 * lies in the plane, First when it misses or is parallel, and Second together with the crossing
 * point; the other methods delegate to it.
 */
namespace Geometry
{
    /// <summary>
    /// Defines a set of static functions for determining the intersection of a segment and a plane.
    /// </summary>
    public static class SegmentPlaneExtensions
    {
        public static Vector3 IntersectSegment(this LineSegment segment, Plane plane, out PriorityLevel intersectionType)
        {
            var normal = plane.Normal;
            var startDistance = normal.Dot(segment.StartPoint) - plane.Distance;
            var endDistance = plane.Normal.Dot(segment.EndPoint) - plane.Distance;

            if (startDistance == 0.0 && endDistance == 0.0)
            {
                intersectionType = PriorityLevel.Third;
                return Vector3.Zero();
            }

            // Equal nonzero distances mean the segment is parallel to the plane. Returning here
            // also keeps the division below from dividing by zero.
            if (startDistance == endDistance)
            {
                intersectionType = PriorityLevel.First;
                return Vector3.Zero();
            }

            // t is the fraction of the way from start to end at which the distance reaches zero.
            // For example, distances 2 and −2 give t = 2 / 4 = 0.5, the midpoint.
            var t = startDistance / (startDistance - endDistance);

            if (t >= 0.0 && t <= 1.0)
            {
                intersectionType = PriorityLevel.Second;
                return segment.PointAt(t);
            }

            intersectionType = PriorityLevel.First;
            return Vector3.Zero();
        }

        public static bool StraddlesPlane(this Plane plane, Vector3 first, Vector3 second)
        {
            var firstDistance = plane.Normal.Dot(first) - plane.Distance;
            var secondDistance = plane.Normal.Dot(second) - plane.Distance;
            // A product at or below zero means the points lie on opposite sides, or at least one
            // of them lies on the plane.
            return firstDistance * secondDistance <= 0.0;
        }

        public static Vector3 Intersect(this Plane plane, LineSegment segment, out PriorityLevel intersectionType)
        {
            return IntersectSegment(segment, plane, out intersectionType);
        }

        public static Vector3? TryIntersect(this LineSegment segment, Plane plane)
        {
            PriorityLevel intersectionType;
            var point = IntersectSegment(segment, plane, out intersectionType);
            if (intersectionType == PriorityLevel.Second)
            {
                return point;
            }

            // Only an in-range crossing yields a point; the in-plane, parallel and out-of-range
            // cases all give null.
            return null;
        }

        public static Vector3? TryIntersectFromPlane(this Plane plane, LineSegment segment)
        {
            return TryIntersect(segment, plane);
        }
    }
}
