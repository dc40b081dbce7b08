/*
 * Contract for a source that returns a sequence of polygons when asked.
 */
using System.Collections.Generic;

namespace Geometry
{
    public interface IEntryProvider
    {
        IEnumerable<Polygon> GetEntries();
    }
}
