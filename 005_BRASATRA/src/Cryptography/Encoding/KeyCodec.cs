/*
 * Converts RSA parameters to text and back. Each of the eight fields is written as Base64, or as a
 * null marker loaded from resources when the field is null, and every field is followed by an
 * underscore. Null-aware Base64 helpers are also provided, and the signing classes use them for
 * CNG key blobs.
 */
using System.Linq;
using System.Security.Cryptography;
using static System.Convert;

namespace Cryptography.Encoding
{
    internal static class KeyCodec
    {
        private static readonly char PrivateKeyCharacter = '_';
        private static readonly string NullCharacter = ResourceStringLoader.GetStringById(28221);

        public static string RsaParametersToString(RSAParameters rsaParameters)
        {
            // The field order is fixed and must match the indices in RsaParametersFromString.
            // Because every field, the last one included, ends with a separator, the string always
            // has exactly eight underscores.
            return ToBase64OrNull(rsaParameters.D)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.DP)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.DQ)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.Exponent)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.InverseQ)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.Modulus)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.P)
                   + PrivateKeyCharacter
                   + ToBase64OrNull(rsaParameters.Q)
                   + PrivateKeyCharacter;
        }

        public static RSAParameters RsaParametersFromString(string keyAsString)
        {
            var rSAParameters = new RSAParameters();

            // Splitting an eight-field string yields nine parts, the last one empty after the
            // final separator. Only indices 0 to 7 are read, and a string with fewer than eight
            // parts throws from the list indexer.
            var keys = new System.Collections.Generic.List<string>(keyAsString.Split(PrivateKeyCharacter))
                .Select(FromBase64OrNull).ToList();

            rSAParameters.D = keys[0];
            rSAParameters.DP = keys[1];
            rSAParameters.DQ = keys[2];
            rSAParameters.Exponent = keys[3];
            rSAParameters.InverseQ = keys[4];
            rSAParameters.Modulus = keys[5];
            rSAParameters.P = keys[6];
            rSAParameters.Q = keys[7];
            return rSAParameters;
        }

        public static string ToBase64OrNull(byte[] data)
        {
            return data == null ? NullCharacter : ToBase64String(data);
        }

        public static byte[] FromBase64OrNull(string value)
        {
            // Only an exact match with the marker maps back to null. Any other value must be valid
            // Base64, or FromBase64String throws FormatException.
            return value == NullCharacter ? null : FromBase64String(value);
        }
    }
}
