/*
 * Implements the hasher with the Windows CNG SHA-512 provider, returning a 64-byte digest.
 */
namespace Signing
{
    public class Sha512Hasher : IHasher
    {
        public byte[] Hash(byte[] data)
        {
            // A new provider is created for each call and disposed once the digest is returned.
            using (System.Security.Cryptography.SHA512Cng sha512CNg = new System.Security.Cryptography.SHA512Cng())
            return sha512CNg.ComputeHash(data);
        }
    }
}
