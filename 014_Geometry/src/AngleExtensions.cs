namespace Geometry
{
    public static class AngleExtensions
    {
        /// <summary>
        /// Returns the angle from first to second in the range 0 to 2π, measured counterclockwise.
        /// </summary>
        public static Geometry.Rotation2D GetAngle(this Geometry.Vector2 first, Geometry.Vector2 second)
        {
            double angle = System.Math.Acos(System.Math.Max(-1d, System.Math.Min(1d, first * second / (first.Length() * second.Length()))));
            double cross = first.X * second.Y - first.Y * second.X;
            // A zero cross product skips this branch, so parallel vectors give 0 rather than
            // 2π.
            if (cross < 0d)
            {
                angle = 6.283185307179586 - angle;
            }
            return new Geometry.Rotation2D(angle);
        }
    }
}
