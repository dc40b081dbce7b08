/*
 * Exposes a single channel as a bounds provider.
 */
namespace Licensing
{
    internal interface IChannelSource
    {
        Licensing.IBoundsProvider Channel { get; }
    }
}
