/*
 * Cuts a segment short at boundary crossings. Boundaries are tested in GetSegments order against
 * the already shortened segment, and the start never moves. The result therefore ends at the
 * crossing with the last boundary that still intersects it.
 */
using S4.Core;
using Geometry;

namespace Licensing
{
    internal static class PointSnapExtensions
    {
        public static Interval ClampToSegments(this IEventSource source, Interval segment)
        {
            foreach (var boundary in source.GetSegments())
            {
                Point2D intersection = default;
                if (segment.TryIntersect(boundary, ref intersection))
                {
                    segment = new Interval(segment.Start, intersection);
                }
            }

            return segment;
        }
    }
}
