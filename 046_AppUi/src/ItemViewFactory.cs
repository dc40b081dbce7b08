/*
 * Builds item list controllers. The four view and panel collaborators are fixed at construction,
 * while the selection, server state, pagination, page items and page locator come with each call.
 * A new pagination view binder is created from the given pagination on every call, and the same
 * pagination is also passed straight to the controller. The panel view factory itself is handed
 * on, not a view made from it.
 */
using BRASATRA.Sync.UI.Interfaces;
namespace App.Ui
{
  public class ItemViewFactory : IItemListControllerFactory
  {
    private readonly IPaginationViewBinderFactory paginationViewBinderFactory;

    private readonly IListViewFactory panelViewFactory;

    private readonly IItemPanelControllerFactory panelControllerFactory;

    private readonly IItemPanelPropertyProvider propertyProvider;

    public ItemViewFactory(IPaginationViewBinderFactory paginationViewBinderFactory, IListViewFactory panelViewFactory,
      IItemPanelControllerFactory panelControllerFactory, IItemPanelPropertyProvider propertyProvider)
    {
      this.paginationViewBinderFactory = paginationViewBinderFactory;
      this.panelViewFactory = panelViewFactory;
      this.panelControllerFactory = panelControllerFactory;
      this.propertyProvider = propertyProvider;
    }

    public IItemListController CreateItemListController(ISelection selection, ILocalServerState serverState,
      IPagination pagination, IPageItems pageItems, IItemPageLocator pageLocator)
    {
      return new ItemListController(selection, paginationViewBinderFactory.CreatePaginationViewBinder(pagination),
        panelViewFactory, panelControllerFactory, serverState, pageItems, propertyProvider, pagination, pageLocator);
    }
  }
}
