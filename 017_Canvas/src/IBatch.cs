/*
 * Describes a ranked batch: a point list, nested integer lists, rows, a numeric id and a Completed
 * event.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public interface IBatch : IRanked
    {
        IReadOnlyList<Vector> Points { get; }
        IReadOnlyList<IReadOnlyList<int>> Groups { get; }
        IReadOnlyList<IRow> Rows { get; }
        event Action Completed;
        ulong Id { get; }
    }
}
