/*
 * A row is a read-only list of cells. Each cell has an integer index, a position and two palettes.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public interface IRow
    {
        IReadOnlyList<ICell> Cells { get; }
    }
    public interface ICell
    {
        int Index { get; }
        Vector Position { get; }
        IPalette PrimaryPalette { get; }
        IPalette SecondaryPalette { get; }
    }
}
