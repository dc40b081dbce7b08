namespace Licensing
{
    internal interface IBuilderG
    {
        /// <summary>
        /// Combines five models into one navigator.
        /// </summary>
        Licensing.PageItemNavigator Create(s4synui.PageItemsModel pageItems, s4synui.ItemListModel itemList, s4synui.ItemSortModel itemSort, s4synui.ItemDetailsModel itemDetails, s4syui.ItemActionHandler actionHandler);
    }
}
