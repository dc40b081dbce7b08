/*
 * Computes a 32-bit FNV-1a hash of a string; null returns 0 and an empty string returns the offset
 * basis 2166136261.
 */
namespace s3
{
    internal sealed class StringHasher
    {
        internal static uint ComputeFnvHash(string text)
        {
            uint hash = default;
            if (text != null)
            {
                hash = 2166136261u;
                for (int i = 0; i < text.Length; i++)
                {
                    // XORs each full UTF-16 code unit before multiplying by the FNV prime; the
                    // uint product wraps modulo 2^32 in the default unchecked context.
                    hash = (text[i] ^ hash) * 16777619u;
                }
            }
            return hash;
        }
    }
}
