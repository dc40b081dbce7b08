/*
 * Read-only start, end and length values that Connect supplies together in one call.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public interface ISegment
    {
        Vector Start { get; }
        Vector End { get; }
        double Length { get; }
        void Connect(Vector start, Vector end, double length);
    }
}
