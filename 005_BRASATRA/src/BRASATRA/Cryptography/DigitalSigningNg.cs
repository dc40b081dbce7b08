/*
 * Signs and verifies data with ECDSA on the P-384 curve and SHA-512, using either keys carried as
 * Base64 blob strings or named keys persisted in the CNG key store. A created private key is
 * exported as an ECC private blob and imported again on each signing call. Public keys are
 * exported as generic public blobs. The string overloads encode the text and forward to the byte
 * overloads. Both key sources share the private SignData and VerifySignedHash helpers, so they
 * produce and check the same Base64 signature format. Signing by key name needs that key to exist
 * already, which GetPublicKeyFromKeystore ensures by creating it when it is absent.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Cryptography.Encoding;

namespace BRASATRA.Cryptography
{
    public class DigitalSigningNg : IDigitalSigning
    {
        public PrivateKey CreatePrivateKey()
        {
            // A null name makes the key ephemeral. The plaintext export policy is what lets the
            // private blob be exported, and the key is disposed as soon as its blob has been
            // captured.
            using (var key = CngKey.Create(CngAlgorithm.ECDsaP384, null, new CngKeyCreationParameters
            {
                ExportPolicy = CngExportPolicies.AllowPlaintextExport
            }))
            {
                var privateKeyAsString = KeyCodec.ToBase64OrNull(key.Export(CngKeyBlobFormat.EccPrivateBlob));
                var privateKey = new PrivateKey(privateKeyAsString);

                return privateKey;
            }
        }

        public PublicKey ExtractPublicKey(PrivateKey key)
        {
            var cngKey = CngKeyFrom(key);

            return PublicKeyFromCngKey(cngKey);
        }

        public string HashAndSignData(string dataToSign, Encoding encodingOfDataToSign, PrivateKey key)
        {
            var dataAsBytes = encodingOfDataToSign.GetBytes(dataToSign);

            return HashAndSignData(dataAsBytes, key);
        }

        public string HashAndSignData(byte[] dataToSignAsBytes, PrivateKey key)
        {
            using (var cngKey = CngKeyFrom(key))
            using (var ecdsaCng = new ECDsaCng(cngKey))
            {
                return SignData(dataToSignAsBytes, ecdsaCng);
            }
        }

        public bool VerifySignedHash(string dataToVerify, Encoding encodingOfDataToVerify, string signedHashAsBase64String,
            PublicKey key)
        {
            var dataToVerifyAsBytes = encodingOfDataToVerify.GetBytes(dataToVerify);

            return VerifySignedHash(dataToVerifyAsBytes, signedHashAsBase64String, key);
        }

        public bool VerifySignedHash(byte[] dataToVerifyAsBytes, string signedHashAsBase64String, PublicKey key)
        {
            // The key is imported before the signature is checked, so a bad key string fails
            // first. A malformed signature then raises ArgumentException instead of
            // FormatException.
            var cngKey = CngKey.Import(KeyCodec.FromBase64OrNull(key.Value), CngKeyBlobFormat.EccPublicBlob);
            ValidateBase64(signedHashAsBase64String);
            var ecdsaCng = new ECDsaCng(cngKey);

            return VerifySignedHash(dataToVerifyAsBytes, signedHashAsBase64String, ecdsaCng);
        }
        
        public PublicKey GetPublicKeyFromKeystore(string keyname)
        {
            // A known name returns the existing key's public part. An unknown name creates a P-384
            // key under that name in the store, so later calls with the same name open that key.
            if (CngKey.Exists(keyname))
            {
                using (var existingKey = CngKey.Open(keyname))
                {
                    return PublicKeyFromCngKey(existingKey);
                }
            }
            using (var createdKey = CngKey.Create(CngAlgorithm.ECDsaP384, keyname))
            {
                return PublicKeyFromCngKey(createdKey);
            }
        }

        public string HashAndSignData(byte[] dataToSign, string keyname)
        {
            // CngKey.Open throws when no key of this name exists, so the key must have been
            // created first, for example by GetPublicKeyFromKeystore.
            using (var cngKey = CngKey.Open(keyname))
            using (var ecdsaCng = new ECDsaCng(cngKey))
            {
                return SignData(dataToSign, ecdsaCng);
            }
        }
        
        private static PublicKey PublicKeyFromCngKey(CngKey cngKey)
        {
            return new PublicKey(KeyCodec.ToBase64OrNull(cngKey.Export(CngKeyBlobFormat.GenericPublicBlob)));
        }

        private static CngKey CngKeyFrom(PrivateKey key)
        {
            return CngKey.Import(KeyCodec.FromBase64OrNull(key.Value), CngKeyBlobFormat.EccPrivateBlob);
        }

        private static string SignData(byte[] dataToSign, ECDsaCng ecdsaCng)
        {
            // SignData hashes with SHA-512 itself, so callers pass the raw data, not a digest.
            return Convert.ToBase64String(ecdsaCng.SignData(dataToSign, HashAlgorithmName.SHA512));
        }

        private static bool VerifySignedHash(byte[] dataToVerifyAsBytes, string signedHashAsBase64String, ECDsaCng ecdsaCng)
        {
            var signedHashAsBytes = Convert.FromBase64String(signedHashAsBase64String);

            // A signature that does not match returns false; malformed input throws.
            return ecdsaCng.VerifyData(dataToVerifyAsBytes, signedHashAsBytes, HashAlgorithmName.SHA512);
        }

        private void ValidateBase64(string encoded)
        {
            try
            {
                Convert.FromBase64String(encoded);
            }
            catch (FormatException)
            {
                throw new ArgumentException(ResourceStringLoader.GetStringById(27899));
            }
        }
    }
}
