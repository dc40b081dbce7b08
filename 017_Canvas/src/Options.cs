/*
 * Bit flags stored in a uint. For example, First | Second gives 0x003.
 */
using System;

namespace Canvas
{
    [Flags]
    public enum Options : uint
    {
        None = 0x000,
        First = 0x001,
        Second = 0x002,
    }
}
