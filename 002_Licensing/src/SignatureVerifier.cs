using System;

using BRASATRA.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Checks the signature that a licence key from a vendor's licensing client carries (LicenceChecker). The key's
    /// first <see cref="SignedLength"/> bytes are the signed data (LicenceMatcher reads bytes 48 to 63 of them), the rest
    /// is the signature over them, checked through 005's verification against the program's public key. A key too short
    /// to hold a signature throws, which LicenceChecker takes as a failed check.
    /// </summary>
    internal static class SignatureVerifier
    {
        private const int SignedLength = 64;

        public static bool VerifySignature(byte[] payload)
        {
            var signedData = new byte[SignedLength];
            Array.Copy(payload, signedData, SignedLength);
            var signature = Convert.ToBase64String(payload, SignedLength, payload.Length - SignedLength);
            return new DigitalSigningNg().VerifySignedHash(signedData, signature, new PublicKey(SignedPluginMetadataReader.SignatureVerificationKey));
        }
    }
}
