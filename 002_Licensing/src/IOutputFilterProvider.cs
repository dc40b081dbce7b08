/*
 * Creates output-filter access for a sound source item.
 */
namespace Licensing
{
    internal interface IOutputFilterProvider
    {
        BRASATRA.Plugin.VirtualDSP.OutputFilters.IOutputFilterAccess CreateOutputFilterAccess(Licensing.ISoundSourceItem soundSource);
    }
}
