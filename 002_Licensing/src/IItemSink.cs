/*
 * Transmits one sound source item.
 */
namespace Licensing
{
    internal interface IItemSink
    {
        void TransmitFir(Licensing.ISoundSourceItem soundSource);
    }
}
