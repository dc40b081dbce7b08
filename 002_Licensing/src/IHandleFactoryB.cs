/*
 * Creates a filter-bank monitor handle for a filter bank.
 */
namespace Licensing
{
    internal interface IHandleFactoryB
    {
        Licensing.IHandle CreateFilterBankMonitor(s4gvm.FilterBank source);
    }
}
