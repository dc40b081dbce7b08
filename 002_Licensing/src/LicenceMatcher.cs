/*
 * Checks a licence key string against a stored record. VerifyKey reads bytes 48–55 of data as the
 * expected value and bytes 56–63 as the salt, so data must hold at least 64 bytes. It runs the key
 * and salt through DeriveKey and accepts the key only if the first 8 derived bytes match.
 */
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    public static class LicenceMatcher
    {
        public static bool VerifyKey(byte[] data, string key)
        {
            var expected = new byte[8];
            var salt = new byte[8];

            for (var index = 0; index < 8; index++)
            {
                expected[index] = data[index + 48];
                salt[index] = data[index + 56];
            }

            var derived = DeriveKey(key, salt);

            for (var index = 0; index < 8; index++)
            {
                if (expected[index] != derived[index])
                {
                    return false;
                }
            }
            return true;
        }

        public static byte[] DeriveKey(string key, byte[] salt)
        {
            byte[] buffer = new byte[32];
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            var length = keyBytes.Length;

            // The loop covers at least 32 positions so every buffer byte is filled. A longer key
            // wraps around; for example, a 40-byte key XORs into buffer[0..7] twice. An empty key
            // makes the modulo divide by zero.
            length = 32 > length ? 32 : length;

            for (var position = 0; position < length; position++)
            {
                buffer[position % 32] ^= keyBytes[position % keyBytes.Length];
            }

            //sha256
            var hash = new SHA256Managed();

            for (var round = 0; round < 10000; round++)
            {
                for (var index = 0; index < 32; index++)
                {
                    buffer[index] ^= salt[index % 8];
                }
                buffer = hash.ComputeHash(buffer);
                SwapByteOrder(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// Reverses each 4-byte group in place, so 01 02 03 04 becomes 04 03 02 01. The length must
        /// be a multiple of 4.
        /// </summary>
        private static void SwapByteOrder(byte[] buffer)
        {
            for (var index = 0; index < buffer.Length; index += 4)
            {
                var temp = buffer[index];
                buffer[index] = buffer[index + 3];
                buffer[index + 3] = temp;
                temp = buffer[index + 1];
                buffer[index + 1] = buffer[index + 2];
                buffer[index + 2] = temp;
            }
        }
    }
}
