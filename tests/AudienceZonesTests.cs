using System;
using Geometry;
using Xunit;

namespace Tests
{
    public class AudienceZonesTests
    {
        [Fact]
        public void ZoneProfileCutsTrianglesWithTheViewPlaneInZoneCoordinates()
        {
            // A zone 2 m up, turned a quarter about Z; the view plane x = 1 cuts it along the zone's local y = -1.
            var zone = new PositionOrientation2(new Rotation(new Vector3(0, 0, 1), Math.PI / 2), new Translation(new Vector3(0, 0, 2)));
            Plane local = TransformExtensions.ApplyForward(zone, new Plane(new Vector3(1, 0, 0), 1));
            var triangle = new CurveSegment(new S4.Core.Point3D[] { new S4.Core.Point3D(-3, -3, 0), new S4.Core.Point3D(3, -3, 0), new S4.Core.Point3D(-3, 3, 0) });
            Body cut = triangle.IntersectWithPlane(local);
            Assert.Equal(1.0, zone.Inverse(cut.Start).X, 9);
            Assert.Equal(1.0, zone.Inverse(cut.End).X, 9);
            Assert.Equal(2.0, zone.Inverse(cut.End).Z, 9);
            Assert.Equal(4.0, Math.Abs(cut.End.X - cut.Start.X), 9);

            // A plane past the triangle, or one that only touches a corner, gives no cut; an edge in the plane is the cut.
            Assert.Null(triangle.IntersectWithPlane(new Plane(new Vector3(1, 0, 0), 4)));
            Assert.Null(new Triangle(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0)).IntersectWithPlane(new Plane(new Vector3(-1, 0, 0), 0)));
            LineSegment edge = new Triangle(new Vector3(0, 0, 0), new Vector3(0, 2, 0), new Vector3(1, 0, 0)).IntersectWithPlane(new Plane(new Vector3(1, 0, 0), 0));
            Assert.Equal(2.0, edge.Length, 9);
        }

        [Fact]
        public void ZoneAnglesComeFromTheDragVector()
        {
            // Callers pass the vertical difference first: (dy, dx).
            Assert.Equal(90.0, new Angle2(2.0, 0.0).Degrees, 9);
            Assert.Equal(-135.0, new Angle2(-1.0, -1.0).Degrees, 9);
            Assert.Equal(1.5 * Math.PI, Angle2.Atan2(0.0, -3.0), 9);
        }
    }
}
