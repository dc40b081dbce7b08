/*
 * Creates entry providers by building a PlanarGraph from the given segments and tolerance.
 */
using System.Collections.Generic;

namespace Geometry
{
    public class ShapeCurveFactory : IProviderFactory
    {
        public IEntryProvider CreateProvider(IEnumerable<LineSegment2D> segments, double tolerance)
        {
            return new PlanarGraph(segments, tolerance);
        }
    }
}
