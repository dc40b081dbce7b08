/*
 * Internal enum for low or high resolution; Low is zero, so it is the default value.
 */
namespace Geometry
{
    internal enum ResolutionLevel
    {
        Low = 0,
        High = 1,
    }
}
