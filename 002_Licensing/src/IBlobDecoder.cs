/*
 * Turns a raw byte array into a persistable bundle object.
 */
namespace Licensing
{
    internal interface IBlobDecoder
    {
        s4lo.IPersistable CreateBundle(byte[] data);
    }
}
