using System;
using System.Drawing;
using System.Linq;
using Highlighting;
using S4.Core;
using Xunit;

namespace Tests
{
    public class HighlightingTests
    {
        [Fact]
        public void HighlightStylesGiveTheirColourForEachState()
        {
            var map = new HighlightColorMap();
            map[HighlightState.Selected] = Color.FromArgb(255, 10, 20, 30);
            var plain = new ColorDecorator(Color.Teal, new NopHighlightStrategy());
            var ramp = new LinearGradient(new[] { Tuple.Create(0.0, Color.FromArgb(255, 0, 0, 0)), Tuple.Create(1.0, Color.FromArgb(255, 200, 100, 50)) });
            var set = new HighlightGradientSet();
            set[HighlightState.Highlighted] = ramp;

            Assert.Equal(Color.FromArgb(255, 10, 20, 30), map[HighlightState.Selected]);
            Assert.Equal(Color.Pink, map[HighlightState.Hidden]);
            Assert.All(Enum.GetValues(typeof(HighlightState)).Cast<HighlightState>(), state => Assert.Equal(Color.Teal, plain[state]));
            Assert.Equal(Color.FromArgb(255, 200 / 2, 100 / 2, 50 / 2), new GradientHighlight(set, 0.5)[HighlightState.Highlighted]);
            Assert.Equal(Color.Pink, set.GetColor(HighlightState.None, 0.5));
        }

        [Fact]
        public void EveryShadeStyleHasItsShading()
        {
            var factory = new ColorSchemeFactory();

            Assert.All(Enum.GetValues(typeof(ShadeStyle)).Cast<ShadeStyle>(), style => factory.CreateShaded(Color.Red, style));
            Assert.Equal(Color.FromArgb(128, 255, 255, 255), factory.CreateShaded(Color.Red, ShadeStyle.Outset).Tertiary);
        }

        [Fact]
        public void ProjectorMapsAMeshToTheScreenAndBack()
        {
            var view = new Point3D(1, 0, 0);
            var mesh = new PolygonMesh(new[] { view, new Point3D(1, 0.2, -0.1), new Point3D(2, -0.3, 0.4) });
            IColorSpaceConverter projector = new ProjectorFactory().GetConverter();
            double width = 800, height = 600, fieldOfView = Math.PI / 2;

            ProjectedPoint[] points = mesh.Vertices.Select(vertex => projector.ToColorSpace(vertex, view, fieldOfView, width, height)).ToArray();
            Assert.Equal((width - 1) / 2, points[0].X, 9);
            Assert.Equal((height - 1) / 2, points[0].Y, 9);
            Assert.True(points[1].X < points[0].X && points[1].Y > points[0].Y);
            for (int i = 0; i < points.Length; i++)
            {
                Assert.Equal(1, projector.ToVector(points[i], view, fieldOfView, width, height) * mesh.Vertices[i].Normalize(), 9);
            }
        }
    }
}
