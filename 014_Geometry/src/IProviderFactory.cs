/*
 * Contract that builds an entry provider from 2D line segments and a tolerance.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IProviderFactory
    {
        IEntryProvider CreateProvider(IEnumerable<LineSegment2D> segments, double tolerance);
    }
}
