/*
 * Packs a decimal into 16 bytes and back, using the four ints from decimal.GetBits (the low,
 * middle and high words of the 96-bit integer, then the flags word with scale and sign), each
 * stored least significant byte first. Both writers emit this layout, and DecimalFromBytes reads
 * it from indexes 0 to 15, so scale survives a round trip: 1.50m stays 1.50m.
 */
using System;

namespace Geometry
{
    internal static class DecimalBytes
    {
        /// <summary>
        /// Reads a decimal from a Byte[16] array
        /// </summary>
        internal static decimal DecimalFromBytes(byte[] bytes)
        {
            // Needs at least 16 bytes or indexing throws; later bytes are ignored. Each byte is
            // promoted to int before shifting, so a top byte of 0x80 sets the int's sign bit.
            int[] arrayOfInt = new int[4];
            arrayOfInt[0] = bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
            arrayOfInt[1] = bytes[4] | bytes[5] << 8 | bytes[6] << 16 | bytes[7] << 24;
            arrayOfInt[2] = bytes[8] | bytes[9] << 8 | bytes[10] << 16 | bytes[11] << 24;
            arrayOfInt[3] = bytes[12] | bytes[13] << 8 | bytes[14] << 16 | bytes[15] << 24;
            // Throws ArgumentException for a flags word the decimal constructor rejects, such as a
            // scale above 28.
            return new decimal(arrayOfInt);
        }

        /// <summary>
        /// Writes the decimal into a 16 long byte array.
        /// </summary>
        internal static byte[] DecimalToBytes(decimal value)
        {
            byte[] bytes = new byte[16];
            int[] bits = decimal.GetBits(value);
            int lo = bits[0];
            int mid = bits[1];
            int hi = bits[2];
            int flags = bits[3];
            bytes[0] = (byte) lo;
            bytes[1] = (byte) (lo >> 8);
            bytes[2] = (byte) (lo >> 16);
            bytes[3] = (byte) (lo >> 24);
            bytes[4] = (byte) mid;
            bytes[5] = (byte) (mid >> 8);
            bytes[6] = (byte) (mid >> 16);
            bytes[7] = (byte) (mid >> 24);
            bytes[8] = (byte) hi;
            bytes[9] = (byte) (hi >> 8);
            bytes[10] = (byte) (hi >> 16);
            bytes[11] = (byte) (hi >> 24);
            // For -1.5m, lo is 15 and flags is 0x80010000, so byte 0 is 15, byte 14 is the scale 1
            // and byte 15 is 0x80 for the sign.
            bytes[12] = (byte) flags;
            bytes[13] = (byte) (flags >> 8);
            bytes[14] = (byte) (flags >> 16);
            bytes[15] = (byte) (flags >> 24);
            return bytes;
        }

        /// <summary>
        /// Writes the decimal as 16 bytes into a byte array at the given offset.
        /// </summary>
        internal static void WriteDecimalBytes(decimal value, byte[] buffer, int offset)
        {
            int[] bits = decimal.GetBits(value);
            int lo = bits[0];
            int mid = bits[1];
            int hi = bits[2];
            int flags = bits[3];
            // The buffer needs room for offset plus 16 bytes.
            buffer[offset] = (byte) lo;
            buffer[1 + offset] = (byte) (lo >> 8);
            buffer[2 + offset] = (byte) (lo >> 16);
            buffer[3 + offset] = (byte) (lo >> 24);
            buffer[4 + offset] = (byte) mid;
            buffer[5 + offset] = (byte) (mid >> 8);
            buffer[6 + offset] = (byte) (mid >> 16);
            buffer[7 + offset] = (byte) (mid >> 24);
            buffer[8 + offset] = (byte) hi;
            buffer[9 + offset] = (byte) (hi >> 8);
            buffer[10 + offset] = (byte) (hi >> 16);
            buffer[11 + offset] = (byte) (hi >> 24);
            buffer[12 + offset] = (byte) flags;
            buffer[13 + offset] = (byte) (flags >> 8);
            buffer[14 + offset] = (byte) (flags >> 16);
            buffer[15 + offset] = (byte) (flags >> 24);
        }
    }
}
