/*
 * Tests whether a 2D point lies in a triangle using barycentric weights: s for vertex 1, t for
 * vertex 2 and 1 − s − t for vertex 0. The point counts as inside, edges included, when all three
 * weights are non-negative.
 */
namespace Geometry
{
    public static class TriangleExtensions
    {
        public static bool TriangleContains(this Geometry.Triangle2D triangle, Geometry.Vector2 point)
        {
            // This is the signed area, positive or negative by winding; dividing by it below keeps
            // s and t correct for either winding.
            double area = 0.5 * (-triangle[1].Y * triangle[2].X + triangle[0].Y * (-triangle[1].X + triangle[2].X) + triangle[0].X * (triangle[1].Y - triangle[2].Y) + triangle[1].X * triangle[2].Y);
            // Zero area means the three vertices are collinear, and no point counts as inside.
            if (area == 0d)
            {
                return false;
            }
            double s = 0.5 / area * (triangle[0].Y * triangle[2].X - triangle[0].X * triangle[2].Y + (triangle[2].Y - triangle[0].Y) * point.X + (triangle[0].X - triangle[2].X) * point.Y);
            double t = 0.5 / area * (triangle[0].X * triangle[1].Y - triangle[0].Y * triangle[1].X + (triangle[0].Y - triangle[1].Y) * point.X + (triangle[1].X - triangle[0].X) * point.Y);
            // Example: vertices (0,0), (1,0) and (0,1) with point (0.25,0.25) give area 0.5, s
            // 0.25, t 0.25 and a remaining weight of 0.5, so the point is inside.
            if (s < 0d || t < 0d)
            {
                return false;
            }
            return 1d - s - t >= 0d;
        }
    }
}
