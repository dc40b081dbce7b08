using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using Xunit;

namespace Tests
{
    public class GeometryTests
    {
        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length < 1e-9, expected + " != " + actual);
        }

        [Fact]
        public void RotationAndPoseTransformsInvertEachOther()
        {
            var quarter = new Rotation(new Vector3(0, 0, 2), Math.PI / 2);
            AssertNear(new Vector3(0, 1, 0), new Orientation(quarter).Inverse(new Vector3(1, 0, 0)));
            // A negative angle is stored with the quaternion's sign flipped and still turns the other way.
            AssertNear(new Vector3(0, -1, 0), new Orientation(new Rotation(new Vector3(0, 0, 1), -Math.PI / 2)).Inverse(new Vector3(1, 0, 0)));
            AssertNear(new Vector3(1, 0, 0), new Orientation(quarter).Forward(new Vector3(0, 1, 0)));

            var pose = new PositionOrientation2(quarter, new Translation(new Vector3(1, 2, 3)));
            var point = new Vector3(0.3, -1.2, 2.5);
            AssertNear(new Vector3(1.2 + 1, 0.3 + 2, 2.5 + 3), pose.Inverse(point));
            AssertNear(point, pose.Forward(pose.Inverse(point)));

            var chain = new HierarchicalCoordinateSystem();
            chain.AddChild(new PositionSystem(new Translation(new Vector3(1, 0, 0))));
            chain.AddChild(new Orientation(quarter));
            AssertNear(point, chain.Inverse(chain.Forward(point)));
        }

        [Fact]
        public void PlaneFitFindsNormalAndMapsPlanePointsBothWays()
        {
            // Points on the plane z = y, through the origin.
            var points = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 1), new Vector3(-1, 0, 0), new Vector3(0, -1, -1) };
            var plane = new PlaneFitter().Aggregate(points);
            Assert.Equal(1.0, Math.Abs(plane.Normal * new Vector3(0, -1, 1).Normalized()), 9);
            foreach (var p in points)
            {
                AssertNear(p, plane.ToWorldPoint(plane.ProjectToPlane(p)));
            }
            // No points at all give the +Z plane.
            AssertNear(new Vector3(0, 0, 1), new PlaneFitter().Aggregate(new Vector3[0]).Normal);
        }

        private static double Area(IList<Vector2> v, IntTriple t)
        {
            return ((v[t.Second] - v[t.First]).X * (v[t.Third] - v[t.First]).Y - (v[t.Second] - v[t.First]).Y * (v[t.Third] - v[t.First]).X) / 2;
        }

        private static Polygon Square(double x0, double y0, double size, bool clockwise)
        {
            var corners = new List<Vector2> { new Vector2(x0, y0), new Vector2(x0 + size, y0), new Vector2(x0 + size, y0 + size), new Vector2(x0, y0 + size) };
            if (clockwise) corners.Reverse();
            return new Polygon(corners);
        }

        [Fact]
        public void TessellationCoversOutlineLessHoles()
        {
            var outline = Square(0, 0, 4, true);
            var holes = new[] { Square(1, 1, 1, false), Square(2.5, 2.5, 1, true) };
            var mesh = new PolygonTessellator().Merge(outline, holes);
            var triangles = mesh.Items.ToList();
            Assert.All(triangles, t => Assert.True(Area(mesh.Records, t) > 0));
            Assert.Equal(16 - 1 - 1, triangles.Sum(t => Area(mesh.Records, t)), 9);
            foreach (var t in triangles)
            {
                var centre = (mesh.Records[t.First] + mesh.Records[t.Second] + mesh.Records[t.Third]) * (1.0 / 3);
                Assert.True(outline.ContainsPoint(centre));
                Assert.DoesNotContain(holes, h => h.ContainsPoint(centre));
            }

            // A concave outline (an L of area 3) with no holes.
            var l = new Polygon(new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) });
            var lMesh = new PolygonTessellator().Merge(l, new Polygon[0]);
            Assert.Equal(3.0, lMesh.Items.Sum(t => Area(lMesh.Records, t)), 9);
        }

        [Fact]
        public void SegmentsIntersectWithLinesPlanesAndEachOther()
        {
            var triangle = new Polygon(new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 4) });
            Assert.True(triangle.ContainsPoint(new Vector2(1, 1)));
            Assert.False(triangle.ContainsPoint(new Vector2(3, 3)));

            var floor = new Plane(new Vector3(0, 0, 1), 1);
            AssertNear(new Vector3(2, 0, 1), new LineSegment(new Vector3(2, 0, 0), new Vector3(2, 0, 4)).TryIntersect(floor).Value);
            Assert.Null(new LineSegment(new Vector3(0, 0, 2), new Vector3(0, 0, 4)).TryIntersect(floor));

            // Four overshooting lines meet in a 4 x 4 square, which the planar graph traces.
            var lines = new[]
            {
                new LineSegment2D(new Vector2(-1, 0), new Vector2(5, 0)), new LineSegment2D(new Vector2(4, -1), new Vector2(4, 5)),
                new LineSegment2D(new Vector2(5, 4), new Vector2(-1, 4)), new LineSegment2D(new Vector2(0, 5), new Vector2(0, -1)),
            };
            var faces = new PlanarGraph(lines, 0.1).GetEntries().ToList();
            Assert.Contains(faces, f => f.Count == 4 && Math.Abs(Enumerable.Range(0, 4).Sum(i => f[i].X * f[(i + 1) % 4].Y - f[(i + 1) % 4].X * f[i].Y)) / 2 == 16);
        }

        // Turning a connector towards a point: a connector whose direction points straight away from its pivot turns by
        // the plain angle from that direction to the point.
        [Fact]
        public void ConnectorPointingStraightAwayFromItsPivotTurnsTowardsThePoint()
        {
            Assert.Equal(Math.PI / 2, AngleCalculator.Compute(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(0, 5)), 9);
        }

        // Changing the angle that Zero, RightAngle or StraightAngle gave changes no later caller's.
        [Fact]
        public void SharedAnglesStayWhatTheyAreAfterACallerChangesOne()
        {
            Angle2.Zero.Add(new Angle2(30));
            Angle2.RightAngle.Negate();
            Angle2.StraightAngle.Scale(0.5);
            Assert.Equal(new[] { 0.0, 90, 180 }, new[] { Angle2.Zero.Degrees, Angle2.RightAngle.Degrees, Angle2.StraightAngle.Degrees });
        }

        // The corner tetrahedron of a 2 x 3 x 4 box takes a sixth of the box.
        [Fact]
        public void TetrahedronVolumeIsASixthOfItsBox()
        {
            Assert.Equal(4.0, GeometryMath.TetrahedronVolume(0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 4), 12);
        }
    }
}
