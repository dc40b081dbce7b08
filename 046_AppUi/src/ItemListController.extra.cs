/*
 * Builds the item list view and fills it with one panel controller per item on the current page,
 * rebuilding them whenever the page items change. Selection requests from any panel are forwarded
 * as ItemSelected. When the view changes its page size, the pagination follows: with exactly one
 * selected item it jumps to that item's page; otherwise it picks the page that still holds the
 * first previously shown item. A faulted server state shows a not-available message instead of the
 * items.
 */
using S4.Core;
using Item = s4sy.IQueryResult;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

using static System.String;

namespace App.Ui
{
    public class ItemListController : IItemListController
    {
        private readonly IListView panel;
        private readonly ISelection selection;
        private readonly IItemPanelControllerFactory itemPanelControllerFactory;
        private readonly ILocalServerState localServerState;
        private readonly IPageItems itemsOnCurrentPage;
        private readonly IPagination pagination;
        private readonly IItemPageLocator queryPageOfItem;
        /// <summary>
        /// The controllers currently shown; this class subscribes to each one and disposes it, and
        /// the list is emptied on every rebuild.
        /// </summary>
        private readonly List<IItemPanelController> itemViewModels = new List<IItemPanelController>();

        public ItemListController(ISelection selection,
                    IPaginationViewBinder paginationController,
                    IListViewFactory viewFactory,
                    IItemPanelControllerFactory itemPanelControllerFactory,
                    ILocalServerState localServerState,
                    IPageItems itemsOnCurrentPage,
                    IItemPanelPropertyProvider itemPanelPropertyProvider,
                    IPagination pagination,
                    IItemPageLocator queryPageOfItem)
        {
            ArgumentGuard.ThrowIfNullNamed(selection, nameof(selection));
            ArgumentGuard.ThrowIfNullNamed(paginationController, nameof(paginationController));
            ArgumentGuard.ThrowIfNullNamed(viewFactory, nameof(viewFactory));
            ArgumentGuard.ThrowIfNullNamed(itemPanelControllerFactory, nameof(itemPanelControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(localServerState, nameof(localServerState));
            ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, nameof(itemsOnCurrentPage));
            ArgumentGuard.ThrowIfNullNamed(itemPanelPropertyProvider, nameof(itemPanelPropertyProvider));
            ArgumentGuard.ThrowIfNullNamed(pagination, nameof(pagination));
            ArgumentGuard.ThrowIfNullNamed(queryPageOfItem, nameof(queryPageOfItem));

            this.selection = selection;
            this.localServerState = localServerState;
            this.itemsOnCurrentPage = itemsOnCurrentPage;
            this.pagination = pagination;
            this.queryPageOfItem = queryPageOfItem;
            this.itemPanelControllerFactory = itemPanelControllerFactory;

            panel = viewFactory.CreateListView();
            panel.SetPaginationView(paginationController.CurrentView);
            panel.SetItemHeight(itemPanelPropertyProvider.ItemHeight);
            panel.PageSizeChanged += update_pagination;

            itemsOnCurrentPage.ItemsChanged += update_item_views;
            localServerState.StateChanged += on_local_server_state_changed;

            // Initial fill, then an initial page jump if exactly one item is already selected;
            // on_item_count_changed is only called here.
            update_item_views();
            on_item_count_changed();
        }

        public object ViewModel => panel.ViewHost;

        public event Action<Item> ItemSelected;

        public IListView GetView()
        {
            return panel;
        }

        private void on_item_count_changed()
        {
            // Only exactly one selected item moves the page; with none or several selected, the
            // page stays as it is.
            if (selection.SelectedItems.Count() == 1)
                select_page_with_first_selected_item();
        }

        private void update_pagination(int number_of_each_page)
        {
            // The current page and the old page size must be read before PageSize is overwritten,
            // because select_same_items needs both old values.
            var current_page_number = pagination.CurrentPage;
            var previous_number_of_each_page = pagination.PageSize;
            pagination.PageSize = number_of_each_page;

            if (selection.SelectedItems.Count() == 1)
            {
                select_page_with_first_selected_item();
                return;
            }

            select_same_items(number_of_each_page, previous_number_of_each_page, current_page_number);
        }

        private void select_same_items(int number_of_each_page, int previous_number_of_each_page, int current_page_number)
        {
            // Takes the zero-based index of the first item on the old page and finds the page
            // holding it under the new size; for example, old size 10 and page 4 give index 30,
            // and new size 20 gives 30 / 20 + 1 = page 2. Integer division rounds down.
            var first_current_item_number = previous_number_of_each_page * (current_page_number - 1);
            pagination.CurrentPage = (first_current_item_number / number_of_each_page) + 1;
        }

        private void select_page_with_first_selected_item()
        {
            // First() needs a non-empty selection; both callers check for exactly one selected
            // item beforehand.
            var page_number = queryPageOfItem.LocatePage(selection.SelectedItems.First());
            pagination.CurrentPage = page_number;
        }

        private void on_local_server_state_changed()
        {
            // Only the faulted case changes the view here; the items are rebuilt only through
            // update_item_views.
            if (localServerState.IsFaulted)
                panel.ShowServerNotAvailable();
        }

        private void update_item_views()
        {
            // Old controllers are cleared first in every case, so no stale panels stay subscribed,
            // even when the server is faulted.
            clear_item_view_models();
            if (localServerState.IsFaulted)
                panel.ShowServerNotAvailable();
            else
                show_item_view_models();
        }

        private void clear_item_view_models()
        {
            foreach (var model in itemViewModels)
            {
                // Unsubscribing before Dispose stops a disposed controller from raising
                // ItemSelected through this class.
                model.SelectionRequested -= apply_item;
                model.Dispose();
            }

            itemViewModels.Clear();
        }

        private void show_item_view_models()
        {
            // Select is lazy; the single foreach below creates each controller exactly once.
            var item_view_models = itemsOnCurrentPage.Items.Select(create_item_view_model);

            foreach (var view_model in item_view_models)
            {
                view_model.SelectionRequested += apply_item;
                itemViewModels.Add(view_model);
            }

            // Cast is lazy and throws InvalidCastException when enumerated if any PanelValue is
            // not an IListItemView.
            panel.ShowItems(itemViewModels.Select(it => it.PanelValue).Cast<IListItemView>());
        }

        private void apply_item(Item item) => EventRaiser.Raise(ItemSelected, item);
        private IItemPanelController create_item_view_model(Item item) => itemPanelControllerFactory.CreateItemPanelController(item, selection);
    }
}
