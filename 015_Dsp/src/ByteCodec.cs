using System;
using System.Collections.Generic;

namespace s3
{
    /// <summary>
    /// Packs Int16 sample arrays into fewer words for the binary files: each value (or, with
    /// delta set, its difference to the previous value) is stored in a code of the given bit
    /// width; values that do not fit are stored whole after an escape code. The bits run
    /// low bit first through bytes taken two to a word, as the readers hand them back.
    /// </summary>
    public static class ByteCodec
    {
        public static void Compress(short[] values, bool delta, int bits, out short[] packed)
        {
            var bytes = new List<byte>();
            int buffer = 0, used = 0, previous = 0;
            int escape = -(1 << (bits - 1));
            Action<int, int> put = (value, width) =>
            {
                for (int bit = 0; bit < width; bit++)
                {
                    buffer |= ((value >> bit) & 1) << used;
                    if (++used == 8)
                    {
                        bytes.Add((byte)buffer);
                        buffer = 0;
                        used = 0;
                    }
                }
            };
            foreach (short value in values)
            {
                int code = delta ? value - previous : value;
                if (code > escape && code < -escape)
                {
                    put(code, bits);
                }
                else
                {
                    put(escape, bits);
                    put(value, 16);
                }
                previous = value;
            }
            if (used > 0)
                bytes.Add((byte)buffer);
            packed = new short[(bytes.Count + 1) / 2];
            for (int i = 0; i < bytes.Count; i++)
                packed[i / 2] |= (short)(bytes[i] << (8 * (i % 2)));
        }

        public static void Decompress(byte[] packed, int count, bool delta, int bits, out short[] values)
        {
            values = new short[count];
            int position = 0, previous = 0;
            int escape = -(1 << (bits - 1));
            Func<int, int> take = width =>
            {
                int value = 0;
                for (int bit = 0; bit < width; bit++, position++)
                    value |= ((packed[position / 8] >> (position % 8)) & 1) << bit;
                // sign-extend the code
                return (value << (32 - width)) >> (32 - width);
            };
            for (int i = 0; i < count; i++)
            {
                int code = take(bits);
                int value = code == escape ? take(16) : delta ? previous + code : code;
                values[i] = (short)value;
                previous = value;
            }
        }
    }
}
