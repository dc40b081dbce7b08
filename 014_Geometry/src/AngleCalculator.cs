/*
 * Finds the signed angle at origin between target and the point where a ray from start along
 * direction reaches target's distance from origin. It gets that point by solving the triangle
 * origin, start and hit point with the law of sines. When start sits on origin, or the ray is
 * collinear with origin, it falls back to the angle between direction and target − origin.
 */
namespace Geometry
{
    public static class AngleCalculator
    {
        public static double Compute(Geometry.Vector2 origin, Geometry.Vector2 start, Geometry.Vector2 direction, Geometry.Vector2 target)
        {
            var toTarget = target - origin;
            double targetDistance = toTarget.Length();
            var toStart = start - origin;
            double startDistance = toStart.Length();
            // With start on origin the ray leaves from origin, so there is no triangle to solve.
            if (startDistance < 1e-07)
            {
                return Geometry.Vector2.SignedAngle(direction, target - origin);
            }
            var fromStart = origin - start;
            // The ratio is clamped because rounding can push it past ±1, where Acos returns NaN.
            double cosine = direction * fromStart / (direction.Length() * fromStart.Length());
            if (cosine > 1d)
            {
                cosine = 1d;
            }
            else if (cosine < -1d)
            {
                cosine = -1d;
            }
            double startAngle = System.Math.Acos(cosine);
            // A zero angle at start means the ray runs straight through origin, and an angle of π
            // straight away from it; either way it stays on that line and the triangle below is
            // degenerate.
            if (startAngle < 1e-07 || startAngle > System.Math.PI - 1e-07)
            {
                return Geometry.Vector2.SignedAngle(direction, target - origin);
            }
            // Asin gives the hit-point angle in [−π/2, π/2], so of the two triangles the law of
            // sines allows, the one acute at the hit point is used. Example: origin (0,0), start
            // (1,0), direction (0,1) and target (0,2) give startAngle π/2, targetAngle π/6,
            // originAngle π/3, travel √3 and hit point (1, √3), at distance 2 from origin. The
            // result then has size π/6.
            double targetAngle = System.Math.Asin(startDistance * System.Math.Sin(startAngle) / targetDistance);
            double originAngle = System.Math.PI - startAngle - targetAngle;
            // Law of sines: the side from start to the hit point lies opposite originAngle, and
            // targetDistance lies opposite startAngle.
            double travel = System.Math.Sin(originAngle) * targetDistance / System.Math.Sin(startAngle);
            var hitPoint = start + direction.Normalized() * travel;
            var toHitPoint = hitPoint - origin;
            var toTargetPoint = target - origin;
            return Geometry.Vector2.SignedAngle(toHitPoint, toTargetPoint);
        }
    }
}
