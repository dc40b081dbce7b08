/*
 * Declares a single accessor that returns an IFilterPanel.
 */
namespace IxvalinFilters
{
    using IXVALIN.Filters.Gui.Interfaces;
    using IXVALIN.Filters.Gui.WPF.Command;
    using IXVALIN.Filters.Model;

    public interface IFilterPanelProvider
    {
        IFilterPanel GetPanel();
    }
}
