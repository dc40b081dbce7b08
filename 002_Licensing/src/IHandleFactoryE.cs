/*
 * Creates a slope handle for a panel model source.
 */
namespace Licensing
{
    internal interface IHandleFactoryE
    {
        Licensing.IHandle CreateForSlope(Licensing.IPanelModel source);
    }
}
