/*
 * Contract for encoding a string to bytes and decoding bytes to a string.
 */
namespace Geometry
{
    public interface ITextCodec
    {
        byte[] Encode(string text);

        string Decode(byte[] data);
    }
}
