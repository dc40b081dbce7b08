/*
 * Wires a filtered, paged item list together by delegating to two factories. One factory creates
 * the object that reloads page items on page or filter changes. The other creates the object that
 * keeps the selection, the item count and the page in step with the filters and the server state.
 * Both results are held as disposables and released together in Dispose, so disposing this binding
 * is what detaches the list from its event sources.
 */
using System;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
    public class FilteredListBinding : IDisposable
    {
        /// <summary>
        /// Owned by this binding and disposed first in Dispose.
        /// </summary>
        private readonly IDisposable pagination_subscription;
        private readonly IDisposable server_state_and_filter_subscription;

        /// <summary>
        /// Every argument is checked with ArgumentGuard before either factory runs, so a null
        /// dependency is reported before any object is created or subscribed.
        /// </summary>
        public FilteredListBinding(IPageUpdaterFactory managePaginationChangesFactory,
                    ISelectionStateSyncFactory manageServerStateAndFilterChangesFactory,
                    IFlagFilter flagsMatchSpecificValuesFilter,
                    IItemPropertySearch propertyMatchesAnySearchTermFilter,
                    ISearchSettings anyPropertyMatchesSearchTermFilter,
                    IPagination pagination,
                    IPageItems itemsOnCurrentPage,
                    IQueryForFilteredItems queryForFilteredItems,
                    IItemPageLocator queryPageOfItem,
                    ISelection itemSelection,
                    ILocalServerState localServerState,
                    IFilteredCount numberOfFilteredItems)
        {
            ArgumentGuard.ThrowIfNullNamed(managePaginationChangesFactory, nameof(managePaginationChangesFactory));
            ArgumentGuard.ThrowIfNullNamed(manageServerStateAndFilterChangesFactory, nameof(manageServerStateAndFilterChangesFactory));
            ArgumentGuard.ThrowIfNullNamed(flagsMatchSpecificValuesFilter, nameof(flagsMatchSpecificValuesFilter));
            ArgumentGuard.ThrowIfNullNamed(propertyMatchesAnySearchTermFilter, nameof(propertyMatchesAnySearchTermFilter));
            ArgumentGuard.ThrowIfNullNamed(anyPropertyMatchesSearchTermFilter, nameof(anyPropertyMatchesSearchTermFilter));
            ArgumentGuard.ThrowIfNullNamed(pagination, nameof(pagination));
            ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, nameof(itemsOnCurrentPage));
            ArgumentGuard.ThrowIfNullNamed(queryForFilteredItems, nameof(queryForFilteredItems));
            ArgumentGuard.ThrowIfNullNamed(itemSelection, nameof(itemSelection));
            ArgumentGuard.ThrowIfNullNamed(localServerState, nameof(localServerState));
            ArgumentGuard.ThrowIfNullNamed(numberOfFilteredItems, nameof(numberOfFilteredItems));
            ArgumentGuard.ThrowIfNullNamed(queryPageOfItem, nameof(queryPageOfItem));

            // The page updater only needs the pagination, the page items holder and the query;
            // every other dependency goes to the selection sync.
            pagination_subscription = managePaginationChangesFactory.CreatePageUpdater(pagination, itemsOnCurrentPage, queryForFilteredItems);
            // Arguments follow the order of ISelectionStateSyncFactory.CreateSelectionStateSync,
            // which differs from this constructor's order: the selection comes first and the page
            // locator last.
            server_state_and_filter_subscription = manageServerStateAndFilterChangesFactory.CreateSelectionStateSync(itemSelection,
                                                                                                  flagsMatchSpecificValuesFilter,
                                                                                                  propertyMatchesAnySearchTermFilter,
                                                                                                  anyPropertyMatchesSearchTermFilter,
                                                                                                  pagination,
                                                                                                  localServerState,
                                                                                                  numberOfFilteredItems,
                                                                                                  itemsOnCurrentPage,
                                                                                                  queryForFilteredItems,
                                                                                                  queryPageOfItem);
        }

        /// <summary>
        /// Disposed in creation order; if the first Dispose throws, the second object is never
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            pagination_subscription.Dispose();
            server_state_and_filter_subscription.Dispose();
        }
    }
}
