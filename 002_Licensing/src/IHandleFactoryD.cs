/*
 * Creates an audible-state handle for a provider source.
 */
namespace Licensing
{
    internal interface IHandleFactoryD
    {
        Licensing.IHandle CreateForSource(Licensing.IProvider source);
    }
}
