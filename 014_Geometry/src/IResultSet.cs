using LibTessDotNet.Double;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// Output structure for the tesselation.
    /// </summary>
    public interface IResultSet
    {
        /// <summary>
        /// Vertices of the tessellated output, in 2D coordinates.
        /// </summary>
        IList<Vector2> Records { get; }

        /// <summary>
        /// Each triple holds three positions into Records, so any index must be smaller than
        /// Records.Count.
        /// </summary>
        IEnumerable<IntTriple> Items { get; }
    }
}
