/*
 * Describes the outline of a polygon: a stroke width, cap and join, and a start color and an end
 * color. The three-argument constructor checks its colors and defaults to width 1, a flat cap and
 * a miter join. The six-argument constructor assigns everything directly and is the one Clone
 * uses. Both constructors copy the polygon, but the Polygon setter stores whatever it is given.
 */
using Model;
using Shapes;
using Themes;
using Utils;

namespace App.Rendering
{
    public class PolygonStrokeLayer : IPolygonStrokeLayer
    {
        private Polygon polygon;
        private double width;
        private StrokeCap cap;
        private StrokeJoin join;
        private Color startColor;
        private Color endColor;

        public PolygonStrokeLayer(Polygon polygon, Color startColor, Color endColor)
        {
            Assert.NotNull(polygon, nameof(polygon));

            // The polygon is copied so the layer does not share geometry with the caller.
            Polygon = new Polygon(polygon);
            Width = 1;
            Cap = StrokeCap.Flat;
            Join = StrokeJoin.Miter;
            // A null start color or null end color throws ArgumentNullException.
            StartColor = startColor ?? throw new System.ArgumentNullException();
            EndColor = endColor ?? throw new System.ArgumentNullException();
        }

        public PolygonStrokeLayer(Polygon polygon, Color startColor, Color endColor, double width, StrokeCap cap, StrokeJoin join)
        {
            // This constructor does none of the null checks the three-argument one makes, and
            // takes width, cap and join as given.
            Polygon = new Polygon(polygon);
            Width = width;
            Cap = cap;
            Join = join;
            StartColor = startColor;
            EndColor = endColor;
        }

        public Polygon Polygon
        {
            get { return polygon; }
            // Unlike the constructors, the setter keeps the polygon without copying it.
            set { polygon = value; }
        }

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        public StrokeCap Cap
        {
            get { return cap; }
            set { cap = value; }
        }

        public StrokeJoin Join
        {
            get { return join; }
            set { join = value; }
        }

        public Color StartColor
        {
            get { return startColor; }
            set { startColor = value; }
        }

        public Color EndColor
        {
            get { return endColor; }
            set { endColor = value; }
        }

        public IPolygonStrokeLayer Clone()
        {
            // The polygon is copied again by the constructor it calls, while the colors and stroke
            // settings are passed through unchanged.
            return new PolygonStrokeLayer(Polygon, StartColor, EndColor, Width, Cap, Join);
        }
    }
}
