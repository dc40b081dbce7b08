/*
 * Fits a plane through the origin to a point set; the class is exported for MEF composition. The
 * normal is the sum of cross products of consecutive points, closed from the last point back to
 * the first. It goes to Plane unnormalized here, with distance 0. If that sum is zero, the last
 * point is dropped and the sum recomputed, and an empty set yields +Z.
 */
namespace Geometry
{
    [System.ComponentModel.Composition.Export]
    public class PlaneFitter : Geometry.IAggregator
    {
        public Geometry.PlaneWithCoordinateSystem Aggregate(System.Collections.Generic.IEnumerable<Geometry.Vector3> points) => Geometry.PlaneFitter.CreatePlane(Geometry.PlaneFitter.FindNormal(System.Linq.Enumerable.ToArray<Geometry.Vector3>(points)));

        private static Geometry.PlaneWithCoordinateSystem CreatePlane(Geometry.Vector3 normal)
        {
            var plane = new Geometry.Plane(normal, 0d);
            return new Geometry.PlaneWithCoordinateSystem(plane, Geometry.Vector3.Zero(), new Geometry.Vector3(0d, 1d, 0d));
        }

        /// <summary>
        /// The sequence is enumerated twice, once to count it and once to take all but the last
        /// element.
        /// </summary>
        private static Geometry.Vector3[] DropLast(System.Collections.Generic.IEnumerable<Geometry.Vector3> points) => System.Linq.Enumerable.ToArray<Geometry.Vector3>(System.Linq.Enumerable.Take<Geometry.Vector3>(points, System.Linq.Enumerable.Count<Geometry.Vector3>(points) - 1));

        private static Geometry.Vector3 ComputeNormal(Geometry.Vector3[] points)
        {
            var normal = Geometry.Vector3.Zero();
            for (int index = 0; index < points.Length - 1; index++)
            {
                normal = normal + points[index].Cross(points[index + 1]);
            }
            // This is the closing term. Example: (1,0,0), (0,1,0) and (0,0,1) give cross products
            // (0,0,1), (1,0,0) and (0,1,0), which sum to (1,1,1).
            normal += points[points.Length - 1].Cross(System.Linq.Enumerable.First<Geometry.Vector3>(points));
            return normal;
        }

        private static Geometry.Vector3 FindNormal(Geometry.Vector3[] points)
        {
            if (!System.Linq.Enumerable.Any<Geometry.Vector3>(points))
            {
                return new Geometry.Vector3(0d, 0d, 1d);
            }
            var normal = Geometry.PlaneFitter.ComputeNormal(points);
            // The negated test also catches NaN. A single point crosses itself to zero, so it
            // recurses down to the empty case and yields +Z.
            if (!(normal.LengthSquared > 0d))
            {
                return Geometry.PlaneFitter.FindNormal(Geometry.PlaneFitter.DropLast(points));
            }
            return normal;
        }
    }
}
