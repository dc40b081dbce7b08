using Geometry;

namespace Licensing
{
    internal static class TransformExtensions2
    {
        public static Interval TransformSegment(this ViewTransform transform, Interval segment)
        {
            return new Interval(transform.Transform(segment.Start), transform.Transform(segment.End));
        }

        public static Interval InverseTransformSegment(this ViewTransform transform, Interval segment)
        {
            return new Interval(transform.InverseTransform(segment.Start), transform.InverseTransform(segment.End));
        }
    }
}
