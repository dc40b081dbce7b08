/*
 * Holds a polygon to be filled with a single color. The polygon is copied both on construction and
 * on every assignment, so the layer never shares its polygon with a caller, and Clone gains
 * independent geometry through the constructor.
 */
using Model;
using Shapes;
using Themes;
using Utils;

namespace App.Rendering
{
    public class PolygonFillLayer : IPolygonFillLayer
    {
        private Polygon polygon;
        private Color fill;

        /// <summary>
        /// Note the argument order here: fill comes first, then polygon.
        /// </summary>
        public PolygonFillLayer(Color fill, Polygon polygon)
        {
            Assert.NotNull(polygon, nameof(polygon));

            // A null fill throws ArgumentNullException.
            this.fill = fill ?? throw new System.ArgumentNullException();
            this.polygon = new Polygon(polygon);
        }

        public Polygon Polygon
        {
            get { return polygon; }
            // Assigning a polygon stores a copy, just as the constructor does.
            set { polygon = new Polygon(value); }
        }

        public Color Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        public IPolygonFillLayer Clone()
        {
            return new PolygonFillLayer(Fill, Polygon);
        }
    }
}
