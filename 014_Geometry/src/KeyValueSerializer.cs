using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    // Legacy key/value stores keep their text in utf-8.
    internal static class KeyValueSerializer
    {
        // This is used for conversion between strings and utf-8 encoded byte arrays
        private static readonly System.Text.UTF8Encoding Utf8 = new System.Text.UTF8Encoding();

        /// <summary>
        /// Loads a legacy key/value store with short values from bytes
        /// </summary>
        internal static System.Collections.Generic.Dictionary<CacheKey, byte[]> ReadCompactBytesMap(byte[] data)
        {
            System.Collections.Generic.Dictionary<CacheKey, byte[]> dictionary = new Dictionary<CacheKey, byte[]>();
            long position = 0;
            // Entries repeat until the data ends: a text key, then a one-byte length and up to 255
            // value bytes. A truncated tail throws from Array.Copy. A key that appears twice makes
            // Dictionary.Add throw.
            while (position < data.Length)
            {
                CacheKey key = KeyValueSerializer.ReadKey(data, ref position);
                byte[] value = KeyValueSerializer.ReadShortBytes(data, ref position);
                dictionary.Add(key, value);
            }
            return dictionary;
        }

        /// <summary>
        /// Loads a legacy key/value store with length-prefixed values from bytes
        /// </summary>
        internal static System.Collections.Generic.Dictionary<CacheKey, byte[]> ReadBytesMap(byte[] data)
        {
            System.Collections.Generic.Dictionary<CacheKey, byte[]> dictionary = new Dictionary<CacheKey, byte[]>();
            long position = 0;
            while (position < data.Length)
            {
                CacheKey key = KeyValueSerializer.ReadKey(data, ref position);
                // Values here carry a four-byte length prefix, unlike ReadCompactBytesMap.
                byte[] value = KeyValueSerializer.ReadLongBytes(data, ref position);
                dictionary.Add(key, value);
            }
            return dictionary;
        }

        /// <summary>
        /// Loads a legacy key/string store from bytes
        /// </summary>
        internal static System.Collections.Generic.Dictionary<CacheKey, string> ReadStringMap(byte[] data)
        {
            System.Collections.Generic.Dictionary<CacheKey, string> dictionary = new Dictionary<CacheKey, string>();
            long position = 0;
            while (position < data.Length)
            {
                CacheKey key = KeyValueSerializer.ReadKey(data, ref position);
                string value = KeyValueSerializer.ReadText(data, ref position);
                dictionary.Add(key, value);
            }
            return dictionary;
        }

        /// <summary>
        /// Loads a legacy key/long store from bytes
        /// </summary>
        internal static System.Collections.Generic.Dictionary<CacheKey, long> ReadLongMap(byte[] data)
        {
            System.Collections.Generic.Dictionary<CacheKey, long> dictionary = new Dictionary<CacheKey, long>();
            long position = 0;
            while (position < data.Length)
            {
                CacheKey key = KeyValueSerializer.ReadKey(data, ref position);
                long value = KeyValueSerializer.ReadLong(data, ref position);
                dictionary.Add(key, value);
            }
            return dictionary;
        }

        /// <summary>
        /// Exports a legacy key/value store as bytes
        /// </summary>
        internal static System.Collections.Generic.List<byte> WriteBytesMap(System.Collections.Generic.Dictionary<CacheKey, byte[]> store)
        {
            System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();
            foreach (System.Collections.Generic.KeyValuePair<CacheKey, byte[]> keyValuePair in store)
            {
                // The value bytes are appended as is, with no length prefix, while the readers
                // expect one. Output round-trips only if each stored value already begins with its
                // own prefix.
                result.AddRange(Enumerable.ToList(ByteConverter.StringToBytes(keyValuePair.Key.GetText())));
                result.AddRange(keyValuePair.Value);
            }
            return result;
        }

        /// <summary>
        /// Exports a legacy key/long store as bytes
        /// </summary>
        internal static System.Collections.Generic.List<byte> WriteLongMap(System.Collections.Generic.Dictionary<CacheKey, long> store)
        {
            System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();
            foreach (System.Collections.Generic.KeyValuePair<CacheKey, long> keyValuePair in store)
            {
                result.AddRange(Enumerable.ToList(ByteConverter.StringToBytes(keyValuePair.Key.GetText())));
                // The value must be written as 8 bytes to match ReadLong.
                result.AddRange(Enumerable.ToList(ByteConverter.Int64ToBytes(keyValuePair.Value)));
            }
            return result;
        }

        /// <summary>
        /// Exports a legacy key/string store as bytes
        /// </summary>
        internal static System.Collections.Generic.List<byte> WriteStringMap(System.Collections.Generic.Dictionary<CacheKey, string> store)
        {
            System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();
            foreach (System.Collections.Generic.KeyValuePair<CacheKey, string> keyValuePair in store)
            {
                result.AddRange(Enumerable.ToList(ByteConverter.StringToBytes(keyValuePair.Key.GetText())));
                result.AddRange(Enumerable.ToList(ByteConverter.StringToBytes(keyValuePair.Value)));
            }
            return result;
        }

        /// <summary>
        /// Reads a legacy text value from a byte array
        /// </summary>
        private static string ReadText(byte[] data, ref long position)
        {
            byte[] lengthBytes = new byte[4];
            Array.Copy(data, position, lengthBytes, 0L, 4L);
            // The four-byte prefix counts utf-8 bytes, not characters.
            int length = ByteConverter.ReadValue<int>(lengthBytes);
            position = position + 4L;
            // The check runs before allocation, so a negative or oversized prefix throws
            // ArgumentException instead of allocating a huge array.
            if (length < 0 || length > data.Length - position)
                throw new ArgumentException("Length prefix does not fit in the remaining data.", "data");
            byte[] textBytes = new byte[length];
            Array.Copy(data, position, textBytes, 0L, (long) length);
            position = position + length;
            return Utf8.GetString(textBytes);
        }

        /// <summary>
        /// Reads a legacy key from a byte array
        /// </summary>
        private static CacheKey ReadKey(byte[] data, ref long position)
        {
            return CacheKey.Parse(KeyValueSerializer.ReadText(data, ref position));
        }

        /// <summary>
        /// Reads a legacy byte value with a one byte length from a byte array
        /// </summary>
        private static byte[] ReadShortBytes(byte[] data, ref long position)
        {
            // The length is a single byte, so values are limited to 255 bytes. No bounds check is
            // made; a short tail throws from Array.Copy.
            byte length = data[position];
            position = position + 1L;
            byte[] value = new byte[(int) length];
            Array.Copy(data, position, value, 0L, (long) length);
            position = position + length;
            return value;
        }

        /// <summary>
        /// Reads a legacy byte value with a four byte length from a byte array
        /// </summary>
        private static byte[] ReadLongBytes(byte[] data, ref long position)
        {
            byte[] lengthBytes = new byte[4];
            Array.Copy(data, position, lengthBytes, 0L, 4L);
            int length = ByteConverter.ReadValue<int>(lengthBytes);
            position = position + 4L;
            if (length < 0 || length > data.Length - position)
                throw new ArgumentException("Length prefix does not fit in the remaining data.", "data");
            byte[] value = new byte[length];
            Array.Copy(data, position, value, 0L, (long) length);
            position = position + length;
            return value;
        }

        /// <summary>
        /// Reads a legacy long value from a byte array
        /// </summary>
        private static long ReadLong(byte[] data, ref long position)
        {
            byte[] valueBytes = new byte[8];
            Array.Copy(data, position, valueBytes, 0L, 8L);
            position = position + 8L;
            return ByteConverter.ReadValue<long>(valueBytes);
        }
    }
}
