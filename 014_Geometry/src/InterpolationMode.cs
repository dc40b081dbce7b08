/*
 * Internal enum of interpolation modes; only Default, with value zero, is defined.
 */
namespace Geometry
{
    internal enum InterpolationMode
    {
        Default = 0,
    }
}
