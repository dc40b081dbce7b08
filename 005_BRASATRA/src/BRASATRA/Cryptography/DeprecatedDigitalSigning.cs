/*
 * Creates, exports and uses RSA keys for SHA-1 signing, and keeps every key as a KeyCodec string
 * of eight underscore-separated fields. ExtractPublicKey decodes a private key string, clears its
 * private fields and encodes it again. The public string therefore keeps Modulus and Exponent and
 * marks the other fields as null. The string overloads encode the text and forward to the byte
 * overloads. Those rebuild a fresh RSACryptoServiceProvider from the key string on every call, so
 * no key state survives between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using static System.Convert;
using Cryptography.Encoding;

namespace BRASATRA.Cryptography
{
    public class DeprecatedDigitalSigning : IDeprecatedDigitalSigning
    {
        public PrivateKey CreatePrivateKey()
        {
            // The new provider gets a fresh key pair. Exporting with true includes the private
            // fields, which ExtractPublicKey and HashAndSignData need later.
            var cryptoServiceProvider = new RSACryptoServiceProvider();
            var rSAParameters = cryptoServiceProvider.ExportParameters(true);
            var privateKeyAsString = KeyCodec.RsaParametersToString(rSAParameters);

            return new PrivateKey(privateKeyAsString);
        }

        public PublicKey ExtractPublicKey(PrivateKey key)
        {
            var privateKeyParameters = KeyCodec.RsaParametersFromString(key.Value);

            PurgeNotNeededDataFromRsaParameters(ref privateKeyParameters);

            var publicKey = KeyCodec.RsaParametersToString(privateKeyParameters);

            return new PublicKey(publicKey);
        }

        public string HashAndSignData(string dataToSign, Encoding encodingOfDataToSign, PrivateKey key)
        {
            var dataToSignAsBytes = encodingOfDataToSign.GetBytes(dataToSign);

            return HashAndSignData(dataToSignAsBytes, key);
        }

        public string HashAndSignData(byte[] dataToSignAsBytes, PrivateKey key)
        {
            var rsa = new RSACryptoServiceProvider();
            var rsaParameters = KeyCodec.RsaParametersFromString(key.Value);
            rsa.ImportParameters(rsaParameters);

            // Produces a PKCS #1 signature over the SHA-1 hash of the bytes, returned as Base64 so
            // it can be passed around as text.
            var signedDataAsBytes = rsa.SignData(dataToSignAsBytes, new SHA1CryptoServiceProvider());

            return ToBase64String(signedDataAsBytes);
        }

        public bool VerifySignedHash(string dataToVerify, Encoding encodingOfDataToVerify, string signedHashAsBase64String,
            PublicKey key)
        {
            var dataToVerifyAsBytes = encodingOfDataToVerify.GetBytes(dataToVerify);

            return VerifySignedHash(dataToVerifyAsBytes, signedHashAsBase64String, key);
        }

        public bool VerifySignedHash(byte[] dataToVerifyAsBytes, string signedHashAsBase64String, PublicKey key)
        {
            // Runs before the key is imported, so a malformed signature raises ArgumentException
            // rather than FormatException.
            ValidateBase64(signedHashAsBase64String);

            var rsa = new RSACryptoServiceProvider();
            var rsaParameters = KeyCodec.RsaParametersFromString(key.Value);
            rsa.ImportParameters(rsaParameters);

            var signedHash = FromBase64String(signedHashAsBase64String);

            // A signature that does not match gives false rather than an exception.
            return rsa.VerifyData(dataToVerifyAsBytes, new SHA1CryptoServiceProvider(), signedHash);
        }

        private void ValidateBase64(string encoded)
        {
            try
            {
                FromBase64String(encoded);
            }
            catch (FormatException)
            {
                throw new ArgumentException(ResourceStringLoader.GetStringById(27899));
            }
        }

        /// <summary>
        /// Taken by ref because RSAParameters is a struct. Without ref the nulls would land on a
        /// copy, and the caller would still hold the private fields.
        /// </summary>
        private void PurgeNotNeededDataFromRsaParameters(ref RSAParameters rSAParameters)
        {
            rSAParameters.D = null;
            rSAParameters.DP = null;
            rSAParameters.DQ = null;
            rSAParameters.InverseQ = null;
            rSAParameters.P = null;
            rSAParameters.Q = null;
        }
    }
}
