/*
 * Answers point-in-polygon by ray casting. ContainsPoint draws a segment from the point to a spot
 * offset by (21, 31) from the bounding rectangle's Original. It counts the edges that segment
 * intersects and reports inside on an odd count. An empty polygon has no edges, so it returns
 * false.
 */
namespace Geometry
{
    public static class PolygonExtensions
    {
        public static bool ContainsPoint(this Geometry.Polygon polygon, Geometry.Vector2 point)
        {
            var bounds = Geometry.PolygonExtensions.GetBounds(polygon);
            var ray = new Geometry.LineSegment2D(point, bounds.Original + new Geometry.Vector2(21d, 31d));
            var edges = System.Linq.Enumerable.ToList<Geometry.LineSegment2D>(Geometry.PolygonExtensions.GetEdges(polygon));
            var crossings = 0;
            var intersection = Geometry.Vector2.Zero();
            foreach (var edge in edges)
            {
                if (ray.Intersect(edge, ref intersection))
                {
                    crossings++;
                }
            }
            // An odd crossing count means inside. For a convex polygon, an inside point crosses
            // once, and an outside point crosses zero or two times.
            return !(crossings % 2 == 0);
        }

        public static Geometry.Rectangle GetBounds(this Geometry.Polygon polygon)
        {
            // The starting values are extremes so that the first vertex replaces them. With no
            // vertices they stay as they are, leaving min above max.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            for (int index = 0; index < polygon.Count; index++)
            {
                minX = System.Math.Min(minX, polygon[index].X);
                minY = System.Math.Min(minY, polygon[index].Y);
                maxX = System.Math.Max(maxX, polygon[index].X);
                maxY = System.Math.Max(maxY, polygon[index].Y);
            }
            return new Geometry.Rectangle(new Geometry.Vector2(minX, minY), new Geometry.Vector2(maxX, maxY));
        }

        public static System.Collections.Generic.IEnumerable<Geometry.LineSegment2D> GetEdges(this Geometry.Polygon polygon)
        {
            for (int index = 0; index < polygon.Count; index++)
            {
                // The modulo wraps the last vertex back to the first. A one-vertex polygon gives a
                // single edge from that vertex to itself.
                yield return new Geometry.LineSegment2D(polygon[index], polygon[(index + 1) % polygon.Count]);
            }
        }
    }
}
