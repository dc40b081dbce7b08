/*
 * Declares a conversion between strings and byte arrays: Encode turns text into bytes and Decode
 * turns bytes into text.
 */
namespace IxvalinFilters
{
    public interface ICodec
    {
        byte[] Encode(string text);
        string Decode(byte[] data);
    }
}
