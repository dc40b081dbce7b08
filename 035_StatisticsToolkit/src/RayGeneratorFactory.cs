/*
 * Supplies unseeded ray generators through the factory interface, each seeding itself from
 * cryptographic random bytes.
 */
using S4.Core;
using Vector3 = Geometry.Vector3;

namespace Statistics.Toolkit
{
    [Factory]
    public class RayGeneratorFactory : IRayGeneratorFactory
    {
        public IRayGenerator CreateGenerator(Vector3 center, double radius)
        {
            return new RayGenerator(center, radius);
        }
    }
}
