/*
 * Maps both endpoints of an interval forward (Map) or back (Unmap) through the layout engine's
 * world mapping and builds a new Interval from them. WorldMapping() is called once for each
 * endpoint.
 */
using Geometry;

namespace Licensing
{
    internal static class TransformExtensions2
    {
        public static Interval TransformSegment(this LayoutEngine transform, Interval segment)
        {
            return new Interval(transform.WorldMapping().Map(segment.Start), transform.WorldMapping().Map(segment.End));
        }

        public static Interval InverseTransformSegment(this LayoutEngine transform, Interval segment)
        {
            return new Interval(transform.WorldMapping().Unmap(segment.Start), transform.WorldMapping().Unmap(segment.End));
        }
    }
}
