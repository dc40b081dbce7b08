/*
 * Declares a single accessor that returns an IFilterView.
 */
namespace IxvalinFilters
{
    using IXVALIN.Filters.Gui.Interfaces;
    using IXVALIN.Filters.Model;

    public interface IFilterViewProvider
    {
        IFilterView GetView();
    }
}
