/*
 * Creates a data binding view, returned as an IDataBinding.
 */
namespace Licensing
{
    internal interface IHasBinding
    {
        Licensing.IDataBinding CreateView();
    }
}
