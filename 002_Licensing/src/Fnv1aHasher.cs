/*
 * Computes the 32-bit FNV-1a hash of a string. Each whole UTF-16 char is XORed in before the
 * multiply, and a null string hashes to 0.
 */
namespace Licensing
{
    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeFnv1aHash(string text)
        {
            // unchecked lets the multiply wrap modulo 2^32 even in a checked build.
            unchecked
            {
                uint hash = 0u;
                if (text != null)
                {
                    // An empty string skips the loop and returns this starting value.
                    hash = 2166136261u;
                    for (int i = 0; i < text.Length; i++)
                    {
                        hash = (text[i] ^ hash) * 16777619;
                    }
                }
                return hash;
            }
        }
    }
}
