using System;
using System.Collections.Generic;
using s4co;

namespace Canvas
{
    /// <summary>
    /// Points plus index groups and rows. The group entries are ints, presumably indices into
    /// Points.
    /// </summary>
    public interface IBatch : IRanked
    {
        IReadOnlyList<Vector> Points { get; }
        IReadOnlyList<IReadOnlyList<int>> Groups { get; }
        IReadOnlyList<IRow> Rows { get; }
        event Action Completed;
        ulong Id { get; }
    }
}
