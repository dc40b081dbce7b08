/*
 * Stores a polyline as a list of vectors that the layer owns, plus a stroke width, cap, join and
 * color. The constructor copies the incoming points, so later changes to the caller's sequence do
 * not reach the layer. Points exposes the live list as read-only, and ClearPoints and AddPoints
 * are the only ways to change it. Clone builds a new layer from the same values, which copies the
 * points again.
 */
using System.Collections.Generic;
using Math2;
using Model;
using Themes;
using Utils;

namespace App.Rendering
{
    public class PathLayer : IPathLayer
    {
        private readonly List<Vector> points;
        private double width;
        private StrokeCap cap;
        private StrokeJoin join;
        private Color color;

        /// <summary>
        /// The short form defaults to width 1, a flat cap and a miter join.
        /// </summary>
        public PathLayer(IEnumerable<Vector> points, Color color) : this(points, color, 1, StrokeCap.Flat, StrokeJoin.Miter) {}

        public PathLayer(IEnumerable<Vector> points, Color color, double width, StrokeCap cap, StrokeJoin join)
        {
            Assert.NotNull(points, nameof(points));
            Assert.NotNull(color, nameof(color));

            // The points are copied one by one into a fresh list, so the layer never keeps the
            // caller's collection.
            this.points = new List<Vector>();
            foreach (var p in points)
            {
                this.points.Add(p);
            }

            Width = width;
            Cap = cap;
            Join = join;
            Color = color;
        }

        /// <summary>
        /// This returns the same list object, not a snapshot, so a caller holding it sees later
        /// ClearPoints and AddPoints changes.
        /// </summary>
        public IReadOnlyList<Vector> Points => points;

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

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public IPathLayer Clone()
        {
            // The constructor copies this list, so the clone's points are independent of this
            // layer's points.
            return new PathLayer(points, Color, Width, Cap, Join);
        }

        public void ClearPoints()
        {
            points.Clear();
        }

        public void AddPoints(IList<Vector> points)
        {
            // Points are appended in order after the existing ones, with no check for duplicates.
            this.points.AddRange(points);
        }
    }
}
