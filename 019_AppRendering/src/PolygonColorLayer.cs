/*
 * Pairs a polygon with exactly one color per vertex. The constructor rejects null colors and any
 * count mismatch, then stores its own copies of both the polygon and the color list.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Shapes;
using Themes;
using Utils;

namespace App.Rendering
{
    public class PolygonColorLayer : IPolygonColorLayer
    {
        private List<Color> colors;
        private Polygon polygon;

        public PolygonColorLayer(Polygon polygon, ICollection<Color> colors)
        {
            Assert.NotNull(polygon, nameof(polygon));
            Assert.NotNull(colors, nameof(colors));

            // A single null entry makes the whole list invalid and throws ArgumentException.
            if (colors.Any(c => c == null))
            {
                throw new System.ArgumentException();
            }

            // For example, a polygon with 3 vertices needs exactly 3 colors, and passing 4 throws.
            if (polygon.NumOfVertices != colors.Count)
            {
                throw new System.ArgumentException();
            }

            this.polygon = new Polygon(polygon);
            this.colors = new List<Color>(colors);
        }

        public Polygon Polygon
        {
            get { return polygon; }
            // The setter stores the polygon as given, with no copy and no vertex-count check.
            set { polygon = value; }
        }

        public IList<Color> Colors
        {
            get { return colors; }
            // The list is copied, but its length is not checked against the polygon.
            set { colors = new List<Color>(value); }
        }

        public IPolygonColorLayer Clone()
        {
            // Clone goes through the constructor, so it copies the polygon and the colors again
            // and repeats both checks.
            return new PolygonColorLayer(Polygon, Colors);
        }

        public void SetColor(Color color, int i)
        {
            // i must lie in 0 to Colors.Count - 1, or List throws ArgumentOutOfRangeException.
            colors[i] = color;
        }
    }
}
