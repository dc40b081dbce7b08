/*
 * Creates a background for one panel model source.
 */
namespace Licensing
{
    internal interface ISharedScopeFactory
    {
        IBackground Create(Licensing.IPanelModel source);
    }
}
