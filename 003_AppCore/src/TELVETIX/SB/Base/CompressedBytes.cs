/*
 * Stores a byte array in gzip form along with its original length. Compress fills both fields.
 * Decompress uses the length to size the output exactly, and ContentEquals compares two instances
 * without decompressing either.
 */
using System.IO.Compression;
using System.Linq;

namespace TELVETIX.SB.Base {
    using System.Collections.Generic;
    using System.IO;

    [System.Serializable]
    public class CompressedBytes {
        public CompressedBytes( int orgBytes
                              , byte[] compressed) {
            _orgBytes = orgBytes;
            _compressed = compressed;
        }
        public IEnumerable<byte> Compressed => _compressed;
        public int OrgBytes => _orgBytes;
        public static CompressedBytes Compress(byte[] bytes) {
            // The original length is what Decompress allocates as its output buffer.
            var ret = new CompressedBytes(0, null) {_orgBytes = bytes.Length};
            using (var ms = new MemoryStream()) {
                using (var zipStream = new GZipStream(ms, CompressionMode.Compress, true)) {
                    zipStream.Write(bytes, 0, bytes.Length);
                    // Closing flushes gzip's final block; leaveOpen keeps the memory stream open
                    // for ToArray.
                    zipStream.Close();
                }
                ret._compressed = ms.ToArray();
            }
            return ret;
        }
        public static byte[] Decompress(CompressedBytes bytes) {
            using (var ms = new MemoryStream(bytes._compressed)) {
                byte[] decompr;
                using (var zipStream = new GZipStream(ms, CompressionMode.Decompress)) {
                    decompr = new byte[bytes._orgBytes];
                    int read = 0, count;
                    // Read may return less than requested, so the loop continues until the buffer
                    // is full or the stream ends. For example, with 10 bytes, reads of 6 then 4
                    // finish it.
                    while (read < decompr.Length && (count = zipStream.Read(decompr, read, decompr.Length - read)) > 0) {
                        read += count;
                    }
                    zipStream.Close();
                }
                return decompr;
            }
        }
        public bool ContentEquals(CompressedBytes other) {
            if (other == null) {
                return false;
            }
            if (other._orgBytes != _orgBytes) {
                return false;
            }
            // Comparing lengths first keeps each index within other's array.
            return other._compressed.Length == _compressed.Length && !_compressed.Where((t, i) => other._compressed[i] != t).Any();
        }

        private byte[] _compressed;
        private int _orgBytes;
    }
}
