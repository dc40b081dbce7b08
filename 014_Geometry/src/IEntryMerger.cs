/*
 * Contract that merges an outline polygon with other polygons into one IResultSet.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IEntryMerger
    {
        IResultSet Merge(Polygon outline, IEnumerable<Polygon> others);
    }
}
