using Geometry;

namespace Licensing
{
    internal static class TransformExtensions2
    {
        public static Interval TransformSegment(this LayoutEngine transform, Interval segment)
        {
            return new Interval(transform.pcfp().Map(segment.Start), transform.pcfp().Map(segment.End));
        }

        public static Interval InverseTransformSegment(this LayoutEngine transform, Interval segment)
        {
            return new Interval(transform.pcfp().Unmap(segment.Start), transform.pcfp().Unmap(segment.End));
        }
    }
}
