using System;

namespace Cryptography.Encoding
{
    /// <summary>
    /// The shipped program keeps these strings hidden in its own encoded resource, which is not in the
    /// tree. No text is recovered here and none is put in its place, so every caller that needs one of
    /// them fails (the key codec, and with it signing and verifying).
    /// </summary>
    internal static class ResourceStringLoader
    {
        public static string GetStringById(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " is not available.");
        }
    }
}
