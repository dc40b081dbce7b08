/*
 * Reacts to any change in the three filters or the server state. It prunes the selection to items
 * the query still returns, recounts the filtered items, moves to the page of the earliest selected
 * item or to page 1, and reloads the current page's items. The constructor only sets the count and
 * the page items; pruning and the page move wait for the first change event. Dispose removes all
 * four subscriptions.
 */
using Item = s4sy.IQueryResult;
using System;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
    public class SelectionStateSync : IDisposable
    {
        private readonly ISelection selection;
        private readonly ILocalServerState localServerState;
        private readonly IFlagFilter flagsMatchSpecificValuesFilter;
        private readonly IItemPropertySearch propertyMatchesAnySearchTermFilter;
        private readonly ISearchSettings anyPropertyMatchesSearchTermFilter;
        private readonly IPagination pagination;
        private readonly IFilteredCount numberOfFilteredItems;
        private readonly IPageItems itemsOnCurrentPage;
        private readonly IQueryForFilteredItems queryForFilteredItems;
        private readonly IItemPageLocator queryPageOfItem;

        public SelectionStateSync(ISelection selection,
                    IFlagFilter flagsMatchSpecificValuesFilter,
                    IItemPropertySearch propertyMatchesAnySearchTermFilter,
                    ISearchSettings anyPropertyMatchesSearchTermFilter,
                    IPagination pagination,
                    ILocalServerState localServerState,
                    IFilteredCount numberOfFilteredItems,
                    IPageItems itemsOnCurrentPage,
                    IQueryForFilteredItems queryForFilteredItems,
                    IItemPageLocator queryPageOfItem)
        {
            ArgumentGuard.ThrowIfNullNamed(selection, nameof(selection));
            ArgumentGuard.ThrowIfNullNamed(flagsMatchSpecificValuesFilter, nameof(flagsMatchSpecificValuesFilter));
            ArgumentGuard.ThrowIfNullNamed(propertyMatchesAnySearchTermFilter, nameof(propertyMatchesAnySearchTermFilter));
            ArgumentGuard.ThrowIfNullNamed(anyPropertyMatchesSearchTermFilter, nameof(anyPropertyMatchesSearchTermFilter));
            ArgumentGuard.ThrowIfNullNamed(pagination, nameof(pagination));
            ArgumentGuard.ThrowIfNullNamed(localServerState, nameof(localServerState));
            ArgumentGuard.ThrowIfNullNamed(numberOfFilteredItems, nameof(numberOfFilteredItems));
            ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, nameof(itemsOnCurrentPage));
            ArgumentGuard.ThrowIfNullNamed(queryForFilteredItems, nameof(queryForFilteredItems));
            ArgumentGuard.ThrowIfNullNamed(queryPageOfItem, nameof(queryPageOfItem));

            this.selection = selection;
            this.flagsMatchSpecificValuesFilter = flagsMatchSpecificValuesFilter;
            this.propertyMatchesAnySearchTermFilter = propertyMatchesAnySearchTermFilter;
            this.anyPropertyMatchesSearchTermFilter = anyPropertyMatchesSearchTermFilter;
            this.pagination = pagination;
            this.numberOfFilteredItems = numberOfFilteredItems;
            this.itemsOnCurrentPage = itemsOnCurrentPage;
            this.localServerState = localServerState;
            this.queryForFilteredItems = queryForFilteredItems;
            this.queryPageOfItem = queryPageOfItem;

            // One handler serves all four sources, so every kind of change runs the full update in
            // the same order.
            this.flagsMatchSpecificValuesFilter.FlagsChanged += update_selection_server_state_and_pagination;
            this.propertyMatchesAnySearchTermFilter.SearchTermsChanged += update_selection_server_state_and_pagination;
            this.anyPropertyMatchesSearchTermFilter.SettingsChanged += update_selection_server_state_and_pagination;
            this.localServerState.StateChanged += update_selection_server_state_and_pagination;

            update_number_of_filtered_items();
            update_items_on_current_page();
        }

        public void Dispose()
        {
            this.flagsMatchSpecificValuesFilter.FlagsChanged -= update_selection_server_state_and_pagination;
            this.propertyMatchesAnySearchTermFilter.SearchTermsChanged -= update_selection_server_state_and_pagination;
            this.anyPropertyMatchesSearchTermFilter.SettingsChanged -= update_selection_server_state_and_pagination;
            this.localServerState.StateChanged -= update_selection_server_state_and_pagination;
        }

        private void update_selection_server_state_and_pagination()
        {
            // Pruning comes first, so the page move only considers items that remain selected. The
            // count is written before CurrentPage is set. Items are fetched last, after the page
            // changes; the query factory receives the pagination.
            remove_unfiltered_from_selection();
            update_number_of_filtered_items();
            update_pagination();
            update_items_on_current_page();
        }

        private void update_pagination()
        {
            if (selection.SelectedItems.Any())
            {
                // The lowest page among the selected items wins; for example, items on pages 4 and
                // 2 lead to page 2. Each item needs its own LocatePage call.
                var page_number = selection.SelectedItems.Select(page_number_of).Min();
                pagination.CurrentPage = page_number;
            }
            else
            {
                // With nothing selected, the list returns to the first page.
                pagination.CurrentPage = 1;
            }
        }

        private void remove_unfiltered_from_selection()
        {
            // Membership is checked by Id, not by object identity, so a fresh result object still
            // matches a selected one.
            var filtered_ids = queryForFilteredItems.GetAllItems().Select(it => it.Id).ToList();

            // ToList takes a snapshot of the selection, so DeselectItem can change it while the
            // loop runs.
            foreach (var item in selection.SelectedItems.ToList())
                if (!filtered_ids.Contains(item.Id))
                    selection.DeselectItem(item);
        }

        private void update_items_on_current_page()
        {
            // Replaces the page items with a new query result each time.
            var items = queryForFilteredItems.GetFilteredItems();
            itemsOnCurrentPage.Items = items;
        }

        private void update_number_of_filtered_items()
        {
            // Written through the settable Count, which the pagination was built over.
            var count = queryForFilteredItems.GetFilteredCount();
            numberOfFilteredItems.Count = count;
        }

        private int page_number_of(Item item) => queryPageOfItem.LocatePage(item);
    }
}
