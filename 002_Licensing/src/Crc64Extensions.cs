/*
 * Hashes a byte sequence with Crc64HashAlgorithm and reads the eight resulting bytes back as a
 * ulong in the machine's byte order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal static class Crc64Extensions
    {
        public static ulong ComputeCrc64(this IEnumerable<byte> data)
        {
            var hash = new Crc64HashAlgorithm();
            var timestamp = hash.ComputeHash(data.ToArray());

            return System.BitConverter.ToUInt64(timestamp, 0);
        }
    }
}
