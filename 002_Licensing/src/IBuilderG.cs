/*
 * Assembles a PageItemNavigator from page items, page state, an item collection, a page locator
 * and a list view.
 */
namespace Licensing
{
    internal interface IBuilderG
    {
        Licensing.PageItemNavigator Create(s4synui.IPageItems pageItems, s4synui.IPageState itemList, s4synui.IItemCollection itemSort, s4synui.IItemPageLocator itemDetails, s4syui.IListView actionHandler);
    }
}
