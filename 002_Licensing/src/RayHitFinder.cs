namespace Licensing
{
    using BRASATRA.Focus.Model;
    using global::Geometry;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using BRASATRA.Focus.GUI.WinForms;
#pragma warning disable

    /// <summary>
    /// Helper to determine the area at a certain point that lies closest to a given height.
    /// </summary>
    internal class RayHitFinder : IHitTester
    {
        /// <summary>
        /// Finds the area at a point whose height is closest to the given height.
        /// </summary>
        /// <param name="groups">The groups holding the areas.</param>
        /// <param name="point">The point to look at.</param>
        /// <param name="height">The height to compare with.</param>
        /// <param name="result">The closest area.</param>
        /// <returns>
        /// True if a result was found, false otherwise.
        /// </returns>
        public bool TryFindClosest(IObservableSeries<IGroupNode2> groups, EventRunner.Point2D point, double height, out HitResult result)
        {
            // The array is materialised so the Any check and the Aggregate below enumerate one
            // finished set instead of rerunning the projection.
            var hits = FindHits(groups, point);
            return TrySelectClosest(height, hits, out result);
        }

        /// <summary>
        /// Filters the relevant hits.
        /// </summary>
        private static bool TrySelectClosest(double height, IEnumerable<RayHit> hits, out HitResult result)
        {
            // Aggregate throws on an empty sequence, so the empty case has to be turned into a
            // false result here.
            if (!hits.Any())
            {
                result = null;
                return false;
            }

            result = SelectClosest(hits, height);
            return true;
        }

        /// <summary>
        /// Performs the actual determination of the relevant areas.
        /// </summary>
        private static IEnumerable<RayHit> FindHits(IObservableSeries<IGroupNode2> groups, EventRunner.Point2D point)
        {
            // Each zone's body maps the point into that zone's own coordinates, so the same 2D
            // point can land in different triangles per zone; the z of 0.0 is dropped again right
            // after.
            var array = (from zone in groups.Items
                         let locationInAudienceZoneCoordinatesXyz = zone.Body.Forward(new EventRunner.Point3D(point.X, point.Y, 0.0))
                         let locationInAudienceZoneCoordinatesXY = new EventRunner.Point2D(locationInAudienceZoneCoordinatesXyz.X, locationInAudienceZoneCoordinatesXyz.Y)
                         from area in zone.Members
                         from triangle in area.Children
                         let triangle2D = new Paths.Triangle2D(new Paths.Vector2[]
                         {
                             new EventRunner.Point2D(triangle[0].X, triangle[0].Y),
                             new EventRunner.Point2D(triangle[1].X, triangle[1].Y),
                             new EventRunner.Point2D(triangle[2].X, triangle[2].Y)
                         })

                         // Filter non-intersecting objects.
                         where Paths.TriangleExtensions.TriangleContains(triangle2D, locationInAudienceZoneCoordinatesXY)

                         // Create the output.
                         select new RayHit(area, triangle, locationInAudienceZoneCoordinatesXY)).ToArray();

            // Every triangle that contains the point yields its own hit, so one area can appear
            // more than once when several of its triangles contain the point.
            return array;
        }

        /// <summary>
        /// Gets the result of the determination.
        /// </summary>
        private static HitResult SelectClosest(IEnumerable<RayHit> hits, double height) 
        {
            // On a tie the earlier hit wins because of the <= comparison. With height 2, hits at 1
            // and 3 keep the first.
            var closest = hits.Aggregate((first, second) =>
            {
                if (Math.Abs(first.Distance - height) <= Math.Abs(second.Distance - height))
                {
                    return first;
                }

                return second;
            });

            // Only the area and its height carry over; the triangle is not kept.
            return new HitResult(closest.Area, closest.Distance);
        }

        #region Helper

        /// <summary>
        ///  Internally used class encapsulating hit results.
        /// </summary>
        internal class RayHit
        {
            /// <summary>
            /// The height is computed once here, so later changes to the triangle are not reflected
            /// in Distance.
            /// </summary>
            public RayHit(IEditableItem area, Paths.CurveSegment triangle, EventRunner.Point2D point)
            {
                Area = area;
                Distance = CalculateDistance(triangle, point);
            }

            /// <summary>
            /// Gets the area that was "hit".
            /// </summary>
            public IEditableItem Area { get; private set; }

            /// <summary>
            /// Gets the height at which the area was hit.
            /// </summary>
            public double Distance { get; private set; }

            /// <summary>
            /// Determines the height of the triangle's plane at the given point.
            /// </summary>
            private static double CalculateDistance(Paths.CurveSegment triangle, EventRunner.Point2D point)
            {
                // Calculate the two vectors to form a plane.
                var plane = new Paths.Plane(
                    triangle[0],
                    triangle[1] - triangle[0],
                    triangle[2] - triangle[0]);
                // The vertical segment runs only from z -999 to 999, so any hit is limited to that
                // range. The returned z is the plane height under the point.
                var ray = new Paths.LineSegment(
                    new EventRunner.Point3D(point.X, point.Y, -999d),
                    new EventRunner.Point3D(point.X, point.Y, 999d));
                var intersection = default(Paths.PriorityLevel);
                return Paths.SegmentPlaneExtensions.IntersectSegment(ray, plane, out intersection).Z;
            }
        }

        #endregion
    }
}
