/*
 * Declares creation of a PanelController for a given IFilterPanel.
 */
namespace IxvalinFilters
{
    internal interface IPanelMaker
    {
        PanelController Make(IFilterPanel panel);
    }
}
