/*
 * Creates an audible-state monitor handle for a filter bank.
 */
namespace Licensing
{
    internal interface IHandleFactoryA
    {
        Licensing.IHandle CreateAudibleStateMonitor(s4gvm.FilterBank source);
    }
}
