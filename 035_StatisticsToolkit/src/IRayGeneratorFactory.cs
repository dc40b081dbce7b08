/*
 * Creates a ray generator from a centre point and a radius.
 */
using S4.Core;
using Vector3 = Geometry.Vector3;

namespace Statistics.Toolkit
{
    public interface IRayGeneratorFactory
    {
        IRayGenerator CreateGenerator(Vector3 center, double radius);
    }
}
