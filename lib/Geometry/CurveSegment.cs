using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// A flat polygon in space, most often a triangle (002's render and sample items of audience
    /// zones, and the shapes' segments; 002 also calls it Path, OutlinePath and PointSequence): its
    /// corners Corners, read by index.
    /// </summary>
    public class CurveSegment
    {
        public CurveSegment(IEnumerable<S4.Core.Point3D> points)
        {
            Corners = points.ToList();
        }

        /// <summary>A copy with its own list of corners.</summary>
        public CurveSegment(CurveSegment other)
            : this(other.Corners)
        {
        }

        public IList<S4.Core.Point3D> Corners { get; }

        public S4.Core.Point3D this[int index] => Corners[index];

        /// <summary>
        /// Where the plane cuts this triangle (its first three corners), from one crossing to the
        /// other; null where the plane misses it.
        /// </summary>
        public Body IntersectWithPlane(Plane plane)
        {
            LineSegment cut = new Triangle(Corners.Select(p => (Vector3)p)).IntersectWithPlane(plane);
            return cut == null ? null : new Body(cut.StartPoint, cut.EndPoint);
        }
    }
}
