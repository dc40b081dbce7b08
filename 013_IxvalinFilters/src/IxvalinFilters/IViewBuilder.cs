/*
 * Declares building a PanelView from a given IFilterPanel.
 */
namespace IxvalinFilters
{
    internal interface IViewBuilder
    {
        PanelView Build(IFilterPanel panel);
    }
}
