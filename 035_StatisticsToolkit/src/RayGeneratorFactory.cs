using s4co;

namespace Statistics.Toolkit
{
    /// <summary>
    /// Host-created factory for unseeded ray generators.
    /// </summary>
    [Factory]
    public class RayGeneratorFactory : IRayGeneratorFactory
    {
        public IRayGenerator CreateGenerator(Vector3 center, double radius)
        {
            return new RayGenerator(center, radius);
        }
    }
}
