/*
 * Internal enum of smoothing modes; only None, with value zero, is defined.
 */
namespace Geometry
{
    internal enum SmoothingMode
    {
        None = 0,
    }
}
