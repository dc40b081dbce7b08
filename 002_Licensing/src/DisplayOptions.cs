/*
 * Combinable display flags held in one int; for example, ShowGrid | ShowAxes gives 0x2 | 0x8 =
 * 0xA.
 */
using System;

namespace Licensing
{
    [Flags]
    internal enum DisplayOptions
    {
        None = 0,
        ShowGrid = 0x2,
        ShowLabels = 0x4,
        ShowAxes = 0x8,
        ShowLegend = 0x10,
    }
}
