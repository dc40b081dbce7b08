/*
 * Builds one byte buffer from two strings and a payload, with a zero separator byte after each
 * string.
 */
namespace Signing
{
    public class PayloadComposer : IPayloadComposer
    {
        public byte[] Compose(byte[] payload, string ivIndex, string otherEntropy)
        {
            // Each char is a two-byte UTF-16 code unit, so a string of n chars takes 2n bytes.
            int ivIndexSize = ivIndex.Length * 2;
            int otherEntropySize = otherEntropy.Length * 2;
            byte[] input = new byte[ivIndexSize + otherEntropySize + payload.Length + 2];
            System.Buffer.BlockCopy(ivIndex.ToCharArray(), 0, input, 0, ivIndexSize);
            // Example: ivIndex "ab" takes bytes 0–3 and byte 4 stays zero. otherEntropy "c" takes
            // bytes 5–6 and byte 7 stays zero. A 3-byte payload then fills bytes 8–10, giving 11
            // bytes in all.
            System.Buffer.BlockCopy(otherEntropy.ToCharArray(), 0, input, ivIndexSize + 1, otherEntropySize);
            System.Buffer.BlockCopy(payload, 0, input, ivIndexSize + otherEntropySize + 2, payload.Length);
            return input;
        }
    }
}
