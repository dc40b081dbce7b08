/*
 * Produces rays one at a time, each call returning a new ray.
 */
using BRASATRA.Geometry;

namespace Statistics.Toolkit
{
    public interface IRayGenerator
    {
        Ray Next();
    }
}
