/*
 * Generates rays with random directions; each origin sits 2.1 radii back from the centre along the
 * direction, offset by a random point of a disc of the given radius spanned by two vectors built
 * from the direction. Position offsets and directions draw from separate random sources.
 */
using S4.Core;
using Vector3 = Geometry.Vector3;
using BRASATRA.Geometry;
using BRASATRA.Geometry.Extensions;

namespace Statistics.Toolkit
{
    public class RayGenerator : IRayGenerator
    {
        private readonly XorShiftRandom random;
        private readonly Vector3 center;
        private readonly double radius;
        private readonly UnitSphereSampler directionSampler;

        public RayGenerator(Vector3 center, double radius)
        {
            this.radius = radius;
            this.center = center;
            random = new XorShiftRandom();
            directionSampler = new UnitSphereSampler();
        }

        public RayGenerator(Vector3 center, double radius, int seed)
        {
            this.radius = radius;
            this.center = center;
            random = new XorShiftRandom(seed);
            // The XOR with a constant gives the direction sampler a seed different from the
            // position generator's.
            directionSampler = new UnitSphereSampler(seed ^ 719637);
        }

        public Ray Next()
        {
            double x;
            double y;

            // Rejection keeps points inside the unit disc, accepting about 78.5% (π/4) of draws.
            do
            {
                x = NextSigned();
                y = NextSigned();
            } while (x * x + y * y > 1);

            var direction = directionSampler.SampleDirection();
            var normal = direction.CreateOrthogonalNormal();
            var binormal = direction.Cross(normal);

            var origin = normal * x * radius + binormal * y * radius + center - 2.1 * radius * direction;

            return new Ray(origin, direction);
        }

        private double NextSigned()
        {
            var unit = random.NextRaw() / (double)ulong.MaxValue;

            return 2 * unit - 1;
        }
    }
}
