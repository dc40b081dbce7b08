/*
 * Creates an audible-state handle for one EQ filter channel.
 */
namespace Licensing
{
    internal interface IHandleFactoryC
    {
        Licensing.IHandle Create(s4gvm.IEqFilter channel);
    }
}
