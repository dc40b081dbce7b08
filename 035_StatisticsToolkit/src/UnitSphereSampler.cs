/*
 * Draws directions uniformly on the unit sphere by mapping a random point of the unit disc onto
 * the sphere, using its own xorshift generator.
 */
using System;
using S4.Core;
using Vector3 = Geometry.Vector3;

namespace Statistics.Toolkit
{
    public class UnitSphereSampler
    {
        private readonly XorShiftRandom random;

        public UnitSphereSampler()
        {
            random = new XorShiftRandom();
        }

        public UnitSphereSampler(int seed)
        {
            random = new XorShiftRandom(seed);
        }

        public Vector3 SampleDirection()
        {
            double u;
            double v;
            double squaredLength;

            do
            {
                u = NextSigned();
                v = NextSigned();
                squaredLength = u * u + v * v;
            } while (squaredLength >= 1);

            var scale = Math.Sqrt(1 - squaredLength);

            // The result has length 1 for any accepted point; e.g. u 0.6, v 0 gives squared length
            // 0.36, scale 0.8 and (0.96, 0, 0.28).
            return new Vector3(2 * u * scale, 2 * v * scale, 1 - 2 * squaredLength);
        }

        private double NextSigned()
        {
            return random.NextRaw() / (double)ulong.MaxValue * 2 - 1;
        }
    }
}
