/*
 * Defines how a payload is combined with two strings before hashing.
 */
namespace Signing
{
    public interface IPayloadComposer
    {
        byte[] Compose(byte[] payload, string ivIndex, string otherEntropy);
    }
}
