/*
 * 64-bit combinable flags that ITokenMatcher.HasFeature checks against; None is 0, and Bit0 takes
 * the value 1 because it follows None.
 */
using System;

namespace Licensing
{
    [Flags]
    public enum FeatureFlags : ulong
    {
        None,
        Bit0,
        Bit1 = 0x2,
        Bit2 = 0x4,
        Bit3 = 0x8,
        Bit4 = 0x10,
        /// <summary>
        /// Flags from here upward lie above bit 31, which is why the enum needs the ulong base; for
        /// example, Bit0 | Bit32 is 0x100000001.
        /// </summary>
        Bit32 = 0x100000000,
        Bit33 = 0x200000000,
        Bit34 = 0x400000000,
        Bit35 = 0x800000000,
        Bit36 = 0x1000000000,
        Bit37 = 0x2000000000,
        Bit38 = 0x4000000000,
        Bit39 = 0x8000000000,
        Bit48 = 0x1000000000000,
        Bit49 = 0x2000000000000,
        Bit50 = 0x4000000000000,
        Bit51 = 0x8000000000000,
        Bit52 = 0x10000000000000,
        Bit53 = 0x20000000000000,
        Bit54 = 0x40000000000000,
        Bit55 = 0x80000000000000
    }
}
