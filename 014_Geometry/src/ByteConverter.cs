/*
 * Turns single values, arrays and collections of primitive numbers, bools, chars, strings, Complex
 * numbers, decimals and IBinarySource structs into flat byte arrays, and turns those bytes back
 * into values. Fixed-width values are laid out back to back in machine byte order, by raw memory
 * copy or BitConverter. Chars carry a one-byte length prefix and strings a four-byte length prefix
 * before their UTF-8 bytes. The readers cut the data into per-item chunks, either by a fixed size
 * or by walking those prefixes, and decode each chunk with ReadValue. Writers and readers must
 * agree on the layout and on the shared utf8 encoder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Numerics;

namespace Geometry
{
    /// <summary>
    /// The Write* helpers and the *ToBytes methods both use the machine's byte order, so a
    /// one-element array encodes the same as the single value; Int32ArrayToBytes(new[] { 1 })
    /// equals Int32ToBytes(1).
    /// </summary>
    public static class ByteConverter
    {
        /// <summary>
        /// Copies the single in-memory byte of the bool to buffer[offset]; the caller must supply a
        /// buffer with room at offset.
        /// </summary>
        internal static unsafe void WriteBool(bool value, byte[] buffer, int offset)
        {
            byte* bits = (byte*)&value;

            buffer[offset] = *bits;
        }

        /// <summary>
        /// Each fixed-width Write* method reinterprets the value's storage as bytes and copies its
        /// width of bytes to buffer starting at offset, in machine byte order; buffer must hold
        /// offset plus the width or the indexer throws.
        /// </summary>
        internal static unsafe void WriteInt16(short value, byte[] buffer, int offset)
        {
            short* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            // Two iterations copy both bytes of the short; on a little-endian machine the value
            // 258 writes 2 then 1.
            while(i < 2)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteUInt16(ushort value, byte[] buffer, int offset)
        {
            ushort* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 2)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteInt32(int value, byte[] buffer, int offset)
        {
            int* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 4)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteUInt32(uint value, byte[] buffer, int offset)
        {
            uint* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 4)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteInt64(long value, byte[] buffer, int offset)
        {
            long* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 8)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteUInt64(ulong value, byte[] buffer, int offset)
        {
            ulong* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 8)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        /// <summary>
        /// Copies the four IEEE 754 bytes as they lie in memory, so NaN payloads and negative zero
        /// are kept bit for bit.
        /// </summary>
        internal static unsafe void WriteSingle(float value, byte[] buffer, int offset)
        {
            float* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 4)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        internal static unsafe void WriteDouble(double value, byte[] buffer, int offset)
        {
            double* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 8)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        /// <summary>
        /// The loop runs once, so the byte is copied unchanged to buffer[offset].
        /// </summary>
        internal static unsafe void WriteByte(byte value, byte[] buffer, int offset)
        {
            byte* pV = &value;

            byte* bits = pV;

            int i = 0;

            while (i < 1)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        /// <summary>
        /// Copies the sbyte's storage as is, so -1 lands as 255.
        /// </summary>
        internal static unsafe void WriteSByte(sbyte value, byte[] buffer, int offset)
        {
            sbyte* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 1)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }


        /// <summary>
        /// Copies all 16 bytes of the Complex struct's memory; the array and collection writers
        /// rely on this 16-byte width when they size their buffers.
        /// </summary>
        internal static unsafe void WriteComplex(Complex value, byte[] buffer, int offset)
        {
            Complex* pV = &value;

            byte* bits = (byte*)pV;

            int i = 0;

            while (i < 16)
            {
                buffer[i + offset] = bits[i];

                i++;
            }
        }

        /// <summary>
        /// The decimal array and collection writers reserve 16 bytes per value, so the bytes
        /// DecimalBytes writes here must fit within 16 bytes from offset.
        /// </summary>
        internal static void WriteDecimal(decimal value, byte[] buffer, int offset)
        {
            DecimalBytes.WriteDecimalBytes(value, buffer, offset);
        }

        /// <summary>
        /// BitConverter gives one byte for a bool; ReadValue later treats any nonzero byte as true.
        /// </summary>
        internal static byte[] BoolToBytes(bool value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// The BitConverter-based *ToBytes methods return a new array of the type's width, in the
        /// same byte order the pointer-based Write* methods use.
        /// </summary>
        internal static byte[] Int16ToBytes(short value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] UInt16ToBytes(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] Int32ToBytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] UInt32ToBytes(uint value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] Int64ToBytes(long value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] UInt64ToBytes(ulong value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Returns four bytes; ReadValue decodes them with BitConverter.ToSingle.
        /// </summary>
        internal static byte[] SingleToBytes(float value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static byte[] DoubleToBytes(double value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Wraps the byte in a one-element array; the cast does not change the value.
        /// </summary>
        internal static byte[] ByteToBytes(byte value)
        {
            byte[] bytes = new byte[1];

            bytes[0] = (byte)value;

            return bytes;
        }

        /// <summary>
        /// The cast reinterprets the two's-complement bits, so -56 becomes 200, which ReadValue
        /// turns back into -56.
        /// </summary>
        internal static byte[] SByteToBytes(sbyte value)
        {
            byte[] bytes = new byte[1];

            bytes[0] = (byte)value;

            return bytes;
        }


        /// <summary>
        /// Delegates to DecimalBytes; ReadValue decodes the result with
        /// DecimalBytes.DecimalFromBytes.
        /// </summary>
        internal static byte[] DecimalToBytes(decimal value)
        {
            return DecimalBytes.DecimalToBytes(value);
        }

        /// <summary>
        /// Encodes one char as a length byte followed by its UTF-8 bytes; 'A' gives [1, 65], and
        /// 'é' gives [2, 195, 169].
        /// </summary>
        internal static byte[] CharToBytes(char value)
        {
            // A lone surrogate char has no UTF-8 form, and this encoder substitutes the three-byte
            // replacement character, so such a char does not come back unchanged.
            byte[] tempBytesA = utf8.GetBytes(value.ToString());

            byte[] tempBytesB = new byte[tempBytesA.Length + 1];

            // A single char's UTF-8 form is at most three bytes, so the length fits in one byte.
            tempBytesB[0] = (byte)tempBytesA.Length;

            Array.Copy(tempBytesA, 0, tempBytesB, 1, tempBytesA.Length);

            return tempBytesB;
        }

        /// <summary>
        /// Writes a four-byte length counting UTF-8 bytes, not chars, then the text; "hi" gives 4
        /// length bytes holding 2 followed by 2 text bytes, 6 bytes in all.
        /// </summary>
        internal static byte[] StringToBytes(string value)
        {
            byte[] textBytes = utf8.GetBytes(value);

            // The length is written through BitConverter, so ReadValue<int> on the same machine
            // byte order reads it back.
            byte[] lengthBytes = BitConverter.GetBytes(textBytes.Length);

            byte[] result = new byte[lengthBytes.Length + textBytes.Length];

            Array.Copy(lengthBytes, 0, result, 0, lengthBytes.Length);

            Array.Copy(textBytes, 0, result, lengthBytes.Length, textBytes.Length);

            return result;
        }

        /// <summary>
        /// Writes Real in bytes 0 to 7 and Imaginary in bytes 8 to 15, the order that ReadValue's
        /// Complex case decodes.
        /// </summary>
        internal static byte[] ComplexToBytes(Complex value)
        {
            byte[] bytes = new byte[16];

            byte[] realBytes = BitConverter.GetBytes(value.Real);

            byte[] imaginaryBytes = BitConverter.GetBytes(value.Imaginary);

            Array.Copy(realBytes, 0, bytes, 0, 8);

            Array.Copy(imaginaryBytes, 0, bytes, 8, 8);

            return bytes;
        }

        /// <summary>
        /// One byte per element, written at consecutive offsets; an empty array gives an empty
        /// result.
        /// </summary>
        internal static byte[] BoolArrayToBytes(bool[] values)
        {
            byte[] bytes = new byte[values.Length];

            int i = 0;

            foreach (bool val in values)

                WriteBool(val, bytes, i++);

            return bytes;
        }

        /// <summary>
        /// The result is sized as element count times two, and i advances by the same width, so
        /// element k lands at offset 2k.
        /// </summary>
        internal static byte[] Int16ArrayToBytes(short[] values)
        {
            byte[] bytes = new byte[values.Length * 2];

            int i = 0;

            foreach (short val in values)
            {
                WriteInt16(val, bytes, i);

                i += 2;
            }

            return bytes;
        }

        internal static byte[] UInt16ArrayToBytes(ushort[] values)
        {
            byte[] bytes = new byte[values.Length * 2];

            int i = 0;

            foreach (ushort val in values)
            {
                WriteUInt16(val, bytes, i);

                i += 2;
            }

            return bytes;
        }

        internal static byte[] Int32ArrayToBytes(int[] values)
        {
            byte[] bytes = new byte[values.Length * 4];

            int i = 0;

            foreach (int val in values)
            {
                WriteInt32(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] UInt32ArrayToBytes(uint[] values)
        {
            byte[] bytes = new byte[values.Length * 4];

            int i = 0;

            foreach (uint val in values)
            {
                WriteUInt32(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] Int64ArrayToBytes(long[] values)
        {
            byte[] bytes = new byte[values.Length * 8];

            int i = 0;

            foreach (long val in values)
            {
                WriteInt64(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        internal static byte[] UInt64ArrayToBytes(ulong[] values)
        {
            byte[] bytes = new byte[values.Length * 8];

            int i = 0;

            foreach (ulong val in values)
            {
                WriteUInt64(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        /// <summary>
        /// Four bytes per float at offsets 0, 4, 8 and so on; ReadArray with size 4 splits them
        /// back.
        /// </summary>
        internal static byte[] SingleArrayToBytes(float[] values)
        {
            byte[] bytes = new byte[values.Length * 4];

            int i = 0;

            foreach (float val in values)
            {
                WriteSingle(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] DoubleArrayToBytes(double[] values)
        {
            byte[] bytes = new byte[values.Length * 8];

            int i = 0;

            foreach (double val in values)
            {
                WriteDouble(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        internal static byte[] ByteArrayToBytes(byte[] values)
        {
            byte[] bytes = new byte[values.Length];

            int i = 0;

            foreach (byte val in values)

                WriteByte(val, bytes, i++);

            return bytes;
        }

        internal static byte[] SByteArrayToBytes(sbyte[] values)
        {
            byte[] bytes = new byte[values.Length];

            int i = 0;

            foreach (sbyte val in values)

                WriteSByte(val, bytes, i++);

            return bytes;
        }

        /// <summary>
        /// Each decimal gets a 16-byte slot at offset 16k regardless of how DecimalBytes fills it.
        /// </summary>
        internal static byte[] DecimalArrayToBytes(decimal[] values)
        {
            byte[] bytes = new byte[values.Length * 16];

            int i = 0;

            foreach (decimal val in values)
            {
                WriteDecimal(val, bytes, i);

                i += 16;
            }

            return bytes;
        }

        /// <summary>
        /// Uses the raw 16-byte memory copy per element rather than ComplexToBytes.
        /// </summary>
        internal static byte[] ComplexArrayToBytes(Complex[] values)
        {
            byte[] bytes = new byte[values.Length * 16];

            int i = 0;

            foreach (Complex val in values)
            {
                WriteComplex(val, bytes, i);

                i += 16;
            }

            return bytes;
        }

        /// <summary>
        /// Chars have variable-length encodings, so bytes accumulate in a list; ['A', 'é'] gives
        /// [1, 65, 2, 195, 169].
        /// </summary>
        internal static byte[] CharArrayToBytes(char[] values)
        {
            var bytes = new List<byte>();

            for(int i = 0; i < values.Length; i++)
            {

                bytes.AddRange(CharToBytes(values[i]));
            }

            return bytes.ToArray();

        }
        /// <summary>
        /// Concatenates each string's length-prefixed form, so ReadArray&lt;string&gt; can walk the
        /// prefixes to split them again.
        /// </summary>
        internal static byte[] StringArrayToBytes(string[] values)
        {
            var bytes = new List<byte>();

            for (int i = 0; i < values.Length; i++)
            {
                bytes.AddRange(StringToBytes(values[i]));
            }
            return bytes.ToArray();

        }

        /// <summary>
        /// Every element must serialize to the same number of bytes as the first, since slots are
        /// sized and copied by the first element's length.
        /// </summary>
        internal static byte[] StructArrayToBytes<T>(T[] values) where T : struct, IBinarySource
        {
            // The loop body returns during its first pass, so it only serves to skip the work when
            // the array is empty.
            for (int i = values.Length; i > 0; i--)
            {
                // The first element's byte length sets the slot width; with 3 elements of 12 bytes
                // the result is 36 bytes.
                byte[] first = values[0].ToBytes();

                byte[] result = new byte[first.Length * values.Length];

                Array.Copy(first, 0, result, 0, first.Length);

                for (int j = 1; j < values.Length; j++)
                {
                    byte[] next = values[j].ToBytes();

                    // Only first.Length bytes are taken from each later element; a shorter result
                    // makes Array.Copy throw.
                    Array.Copy(next, 0, result, j * first.Length, first.Length);
                }

                return result;
            }

            // Reached only for an empty array.
            return new byte[0];
        }

        /// <summary>
        /// The collection writers work like the array writers but size the buffer from Count before
        /// enumerating.
        /// </summary>
        internal static byte[] BoolCollectionToBytes(ICollection<Boolean> values)
        {
            byte[] bytes = new byte[values.Count];

            int i = 0;

            foreach (bool val in values)

                WriteBool(val, bytes, i++);

            return bytes;
        }


        internal static byte[] Int16CollectionToBytes(ICollection<Int16> values)
        {
            // Element k lands at offset 2k, in enumeration order.
            byte[] bytes = new byte[values.Count * 2];

            int i = 0;

            foreach (short val in values)
            {
                WriteInt16(val, bytes, i);

                i += 2;
            }

            return bytes;
        }

        internal static byte[] UInt16CollectionToBytes(ICollection<UInt16> values)
        {
            byte[] bytes = new byte[values.Count * 2];

            int i = 0;

            foreach (ushort val in values)
            {
                WriteUInt16(val, bytes, i);

                i += 2;
            }

            return bytes;
        }

        internal static byte[] Int32CollectionToBytes(ICollection<Int32> values)
        {
            byte[] bytes = new byte[values.Count * 4];

            int i = 0;

            foreach (int val in values)
            {
                WriteInt32(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] UInt32CollectionToBytes(ICollection<UInt32> values)
        {
            byte[] bytes = new byte[values.Count * 4];

            int i = 0;

            foreach (uint val in values)
            {
                WriteUInt32(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] Int64CollectionToBytes(ICollection<Int64> values)
        {
            byte[] bytes = new byte[values.Count * 8];

            int i = 0;

            foreach (long val in values)
            {
                WriteInt64(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        internal static byte[] UInt64CollectionToBytes(ICollection<UInt64> values)
        {
            byte[] bytes = new byte[values.Count * 8];

            int i = 0;

            foreach (ulong val in values)
            {
                WriteUInt64(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        /// <summary>
        /// The copy into val has no effect on the bytes; each float goes to the next four-byte
        /// slot.
        /// </summary>
        internal static byte[] SingleCollectionToBytes(ICollection<Single> values)
        {
            byte[] bytes = new byte[values.Count * 4];

            int i = 0;

            foreach (float item in values)
            {
                float val = item;

                WriteSingle(val, bytes, i);

                i += 4;
            }

            return bytes;
        }

        internal static byte[] DoubleCollectionToBytes(ICollection<Double> values)
        {
            byte[] bytes = new byte[values.Count * 8];

            int i = 0;

            foreach (double item in values)
            {
                double val = item;

                WriteDouble(val, bytes, i);

                i += 8;
            }

            return bytes;
        }

        internal static byte[] ByteCollectionToBytes(ICollection<Byte> values)
        {
            byte[] bytes = new byte[values.Count];

            int i = 0;

            foreach (byte val in values)

                WriteByte(val, bytes, i++);

            return bytes;
        }

        internal static byte[] SByteCollectionToBytes(ICollection<SByte> values)
        {
            byte[] bytes = new byte[values.Count];

            int i = 0;

            foreach (sbyte val in values)

                WriteSByte(val, bytes, i++);

            return bytes;
        }

        /// <summary>
        /// Same 16-byte slot layout as DecimalArrayToBytes.
        /// </summary>
        internal static byte[] DecimalCollectionToBytes(ICollection<decimal> values)
        {
            byte[] bytes = new byte[values.Count * 16];

            int i = 0;

            foreach (decimal val in values)
            {
                WriteDecimal(val, bytes, i);

                i += 16;
            }

            return bytes;
        }

        /// <summary>
        /// Same 16-byte raw memory layout as ComplexArrayToBytes.
        /// </summary>
        internal static byte[] ComplexCollectionToBytes(ICollection<Complex> values)
        {
            byte[] bytes = new byte[values.Count * 16];

            int i = 0;

            foreach (Complex val in values)
            {
                WriteComplex(val, bytes, i);

                i += 16;
            }

            return bytes;
        }

        /// <summary>
        /// Produces the same byte sequence as CharArrayToBytes for the same chars in enumeration
        /// order.
        /// </summary>
        internal static byte[] CharCollectionToBytes(ICollection<char> values)
        {
            var bytes = new List<byte>();

            foreach (char val in values)
            {

                bytes.AddRange(CharToBytes(val));
            }

            return bytes.ToArray();

        }
        /// <summary>
        /// Produces the same layout as StringArrayToBytes, so either can be read back by ReadArray
        /// or ReadCollection.
        /// </summary>
        internal static byte[] StringCollectionToBytes(ICollection<string> values)
        {
            var bytes = new List<byte>();

            foreach (string val in values)
            {
                bytes.AddRange(StringToBytes(val));
            }
            return bytes.ToArray();

        }

        /// <summary>
        /// Same rules as StructArrayToBytes: each element must produce as many bytes as the first,
        /// and an empty collection yields an empty array.
        /// </summary>
        internal static byte[] StructCollectionToBytes<T>(ICollection<T> values) where T : struct, IBinarySource
        {
            // As in the array version, the loop body returns on its first pass, so it only guards
            // the empty case.
            for (int i = values.Count; i > 0; i--)
            {
                // ElementAt reads the first element to learn the slot width before the result is
                // allocated.
                byte[] first = values.ElementAt<T>(0).ToBytes();

                byte[] result = new byte[first.Length * values.Count];

                int j = 0;

                // The first element's bytes are reused rather than computed twice; later elements
                // call ToBytes themselves.
                foreach(T val in values)
                {
                    byte[] next;
                    if (j == 0)
                        next = first;
                    else
                        next = val.ToBytes();

                    // Here j is a byte offset, not an index; it advances by the slot width, giving
                    // 0, w, 2w and so on.
                    Array.Copy(next, 0, result, j, first.Length);

                    j += first.Length;
                }

                return result;
            }

            return new byte[0];
        }

        /// <summary>
        /// Decodes one value of type T from the start of data, choosing the decoder by the code
        /// that TypeCodeTable gives for T; extra trailing bytes are ignored.
        /// </summary>
        internal static T ReadValue<T>(byte[] data)
        {
            Type type = typeof(T);

            // Each case number is tied to the type its branch decodes; for example case 5 reads an
            // Int32, so the table and this switch must stay in step.
            switch (TypeCodeTable.TypeCodes[type])
            {
                case 0:
                    // BitConverter.ToBoolean returns true for any nonzero byte.
                    return (T)(object)BitConverter.ToBoolean(data, 0);
                case 3:
                    return (T)(object)BitConverter.ToInt16(data, 0);
                case 4:
                    return (T)(object)BitConverter.ToUInt16(data, 0);
                case 5:
                    return (T)(object)BitConverter.ToInt32(data, 0);
                case 6:
                    return (T)(object)BitConverter.ToUInt32(data, 0);
                case 7:
                    return (T)(object)BitConverter.ToInt64(data, 0);
                case 8:
                    return (T)(object)BitConverter.ToUInt64(data, 0);
                case 9:
                    return (T)(object)BitConverter.ToSingle(data, 0);
                case 10:
                    return (T)(object)BitConverter.ToDouble(data, 0);
                case 2:
                    // Byte and sbyte read just the first byte.
                    return (T)(object)data[0];
                case 1:
                    // The cast reverses SByteToBytes; 200 comes back as -56.
                    return (T)(object)(sbyte)data[0];
                case 11:
                    // The layout is whatever DecimalBytes.DecimalToBytes wrote.
                    return (T)(object)DecimalBytes.DecimalFromBytes(data);
                case 12:
                    {
                        // The leading byte gives how many UTF-8 bytes follow; for [2, 195, 169] it
                        // is 2.
                        int charLength = data[0];

                        byte[] charBytes = new byte[charLength];

                        Array.Copy(data, 1, charBytes, 0, charLength);

                        // Decodes the bytes and keeps the first char; a zero length decodes to an
                        // empty string and ToCharArray then throws.
                        return (T)(object)utf8.GetString(charBytes).ToCharArray(0, 1)[0];
                    }
                case 13:
                    {
                        // The first four bytes hold the UTF-8 byte count written by StringToBytes.
                        byte[] lengthBytes = new byte[4];

                        Array.Copy(data, 0, lengthBytes, 0, 4);

                        // Reading the count goes back through this method, so int must map to the
                        // Int32 case in TypeCodeTable.
                        int length = ReadValue<int>(lengthBytes);

                        byte[] textBytes = new byte[length];

                        // data must hold at least 4 + length bytes; for "hi" it copies bytes 4 and
                        // 5.
                        Array.Copy(data, 4, textBytes, 0, length);

                        return (T)(object)utf8.GetString(textBytes);
                    }
                case 14:
                    {
                        byte[] realBytes = new byte[8];

                        byte[] imaginaryBytes = new byte[8];

                        // This overload copies from index 0, so bytes 0 to 7 become the real part.
                        Array.Copy(data, realBytes, 8);

                        Array.Copy(data, 8, imaginaryBytes, 0, 8);

                        return (T)(object)new Complex(BitConverter.ToDouble(realBytes, 0), BitConverter.ToDouble(imaginaryBytes, 0));
                    }
                default:
                    // Reached for any type code without a case here.
                    throw new Exception("Unknown type to be read.");

            }

        }

        /// <summary>
        /// Splits data into per-item chunks and decodes each with ReadValue; size is used only for
        /// fixed-width types.
        /// </summary>
        internal static T[] ReadArray<T>(byte[] data, int size)
        {
            var result = new List<T>();

            Type type = typeof(T);

            // Strings are split by walking their four-byte length prefixes, so size is ignored
            // here.
            if (type == typeof(string))
            {
                for (int i = 0; i < data.Length;)
                {
                    byte[] lengthBytes = new byte[4];

                    Array.Copy(data, i, lengthBytes, 0, 4);

                    // The chunk spans the prefix and the text; for "hi","a" the chunks are 6 and 5
                    // bytes, and i moves 0 to 6 to 11.
                    int length = ReadValue<int>(lengthBytes) + 4;

                    byte[] itemBytes = new byte[length];

                    // Each chunk keeps its prefix because ReadValue<string> expects the length at
                    // the start.
                    Array.Copy(data, i, itemBytes, 0, length);

                    result.Add(ReadValue<T>(itemBytes));

                    i += length;
                }

                return result.ToArray();
            }

            // Chars are split by their one-byte length prefix, so size is ignored here too.
            if (type == typeof(char))
            {
                for(int i = 0; i < data.Length;)
                {
                    byte length = data[i];

                    // Adding one covers the prefix byte itself; [1, 65, 2, 195, 169] splits into
                    // chunks of 2 and 3 bytes.
                    length++;

                    byte[] itemBytes = new byte[length];

                    Array.Copy(data, i, itemBytes, 0, length);

                    result.Add(ReadValue<T>(itemBytes));

                    i += length;
                }
                return result.ToArray();
            }

            // size must be positive and divide data.Length evenly, or the last Array.Copy throws
            // on a short chunk.
            for (int i = 0; i < data.Length; i += size)
            {
                byte[] itemBytes = new byte[size];

                // Each chunk starts at a multiple of size; with size 4 and 12 bytes, three values
                // are read.
                Array.Copy(data, i, itemBytes, 0, size);

                result.Add(ReadValue<T>(itemBytes));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Works like ReadArray but adds the decoded items to the caller's collection.
        /// </summary>
        internal static void ReadCollection<T>(byte[] data, ICollection<T> collection, int size)
        {
            // Clearing first makes the collection hold only the decoded items.
            collection.Clear();

            Type type = typeof(T);

            if (type == typeof(string))
            {
                for (int i = 0; i < data.Length;)
                {
                    byte[] lengthBytes = new byte[4];

                    Array.Copy(data, i, lengthBytes, 0, 4);

                    int length = ReadValue<int>(lengthBytes) + 4;

                    byte[] itemBytes = new byte[length];

                    Array.Copy(data, i, itemBytes, 0, length);

                    collection.Add(ReadValue<T>(itemBytes));

                    i += length;
                }

                return;
            }
            
            if (type == typeof(char))
            {
                for(int i = 0; i < data.Length;)
                {
                    // Same prefix walk as in ReadArray: the length byte plus one is the chunk
                    // size.
                    byte length = data[i];

                    length++;
                    
                    byte[] itemBytes = new byte[length];

                    Array.Copy(data, i, itemBytes, 0, length);

                    collection.Add(ReadValue<T>(itemBytes));

                    i += length;
                }

                return;
            }
            

            // Same fixed-size rule as ReadArray: size must be positive and divide data.Length.
            for (int i = 0; i < data.Length; i += size)
            {
                byte[] itemBytes = new byte[size];

                Array.Copy(data, i, itemBytes, 0, size);

                collection.Add(ReadValue<T>(itemBytes));
            }
        }

        /// <summary>
        /// Rebuilds structs written by StructArrayToBytes or StructCollectionToBytes, in chunks of
        /// a fixed width.
        /// </summary>
        internal static T[] ReadStructArray<T>(byte[] data) where T : struct, IBinarySource
        {
            // The chunk width comes from serializing a default instance, so every serialized T
            // must be that long; data.Length must be a multiple of it.
            int size = default(T).ToBytes().Length;

            var result = new List<T>();

            // Chunks are taken in order, so items come back in the order they were written.
            for (int i = 0; i < data.Length; i += size)
            {
                byte[] itemBytes = new byte[size];

                Array.Copy(data, i, itemBytes, 0, size);

                // InitFromDataBytes is called on a default instance and its result is cast back through
                // object. This works only if InitFromDataBytes returns a boxed T.
                result.Add((T)(object)default(T).InitFromDataBytes(itemBytes));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Works like ReadStructArray but fills the caller's collection instead of returning an
        /// array.
        /// </summary>
        internal static void ReadStructCollection<T>(byte[] data, ICollection<T> collection) where T : struct, IBinarySource
        {
            // Clearing first replaces whatever the collection held.
            collection.Clear();

            // Same width rule as ReadStructArray: the default instance's serialized length decides
            // each chunk.
            int size = default(T).ToBytes().Length;

            for (int i = 0; i < data.Length; i += size)
            {
                byte[] itemBytes = new byte[size];

                Array.Copy(data, i, itemBytes, 0, size);

                collection.Add((T)(object)default(T).InitFromDataBytes(itemBytes));
            }
        }

        /// <summary>
        /// One shared encoder for every char and string encode and decode, so both directions agree
        /// on the UTF-8 bytes.
        /// </summary>
        private static UTF8Encoding utf8 = new UTF8Encoding();


    }
}
