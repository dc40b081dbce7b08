/*
 * Creates output-channel access for a sound source item.
 */
namespace Licensing
{
    internal interface IOutputChannelsProvider
    {
        BRASATRA.Plugin.VirtualDSP.OutputFilters.IOutputChannelsAccess CreateOutputChannelsAccess(Licensing.ISoundSourceItem soundSource);
    }
}
