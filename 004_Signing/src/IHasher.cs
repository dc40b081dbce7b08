/*
 * Defines the hashing contract the signing code depends on, one byte array in and its digest out.
 */
namespace Signing
{
    public interface IHasher
    {
        byte[] Hash(byte[] data);
    }
}
