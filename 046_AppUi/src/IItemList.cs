/*
 * Factory and helper contracts that build the parts of the filtered, paged item list. Most
 * factories take the shared state objects (flag filter, property search, search settings,
 * pagination), so every object they build reads the same instances. FilteredListBinding and the
 * sync classes show how the results are combined.
 */
using s4sy;
using Item = s4sy.IQueryResult;
using BRASATRA.Sync.UI.Interfaces;
using System.Collections.Generic;

namespace App.Ui
{
    public interface ILocalServerStateFactory
    {
        ILocalServerState CreateLocalServerState();
    }

    /// <summary>
    /// Returns a page number for an item; callers assign it directly to IPagination.CurrentPage, so
    /// it must use the same numbering, where 1 is the first page.
    /// </summary>
    public interface IItemPageLocator
    {
        int LocatePage(Item item);
    }

    public interface IItemPageLocatorFactory
    {
        /// <summary>
        /// Takes the same filter and pagination objects as IQueryForFilteredItemsFactory, plus the
        /// local server.
        /// </summary>
        IItemPageLocator CreateItemPageLocator(ILocalServer serviceLocator, IFlagFilter flagFilter, IItemPropertySearch itemPropertyAnySearchFilter, ISearchSettings anyPropertyMatchesSearchTermFilter, IPagination pagination);
    }

    public interface IPageUpdaterFactory
    {
        /// <summary>
        /// The returned disposable detaches the updater from pagination events; FilteredListBinding
        /// holds it and disposes it.
        /// </summary>
        System.IDisposable CreatePageUpdater(IPagination pagination, IPageItems itemsOnCurrentPage, IQueryForFilteredItems queryForFilteredItems);
    }

    public interface ISelectionStateSyncFactory
    {
        /// <summary>
        /// Parameters follow the order of SelectionStateSync's constructor; FilteredListBinding
        /// keeps the returned disposable and disposes it.
        /// </summary>
        System.IDisposable CreateSelectionStateSync(ISelection itemSelection,
                                IFlagFilter flagsMatchSpecificValuesFilter,
                                IItemPropertySearch propertyMatchesAnySearchTermFilter,
                                ISearchSettings anyPropertyMatchesSearchTermFilter,
                                IPagination pagination,
                                ILocalServerState localServerState,
                                IFilteredCount numberOfFilteredItems,
                                IPageItems itemsOnCurrentPage,
                                IQueryForFilteredItems queryForFilteredItems,
                                IItemPageLocator queryPageOfItem);
    }

    public interface IFilteredListBindingFactory
    {
        /// <summary>
        /// Takes the same twelve inputs as FilteredListBinding's constructor, in the same order.
        /// </summary>
        System.IDisposable CreateFilteredListBinding(IPageUpdaterFactory managePaginationChangesFactory,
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
                                IFilteredCount numberOfFilteredItems);
    }

    public interface IFilteredCountFactory
    {
        IFilteredCount CreateFilteredCount();
    }

    public interface ISelectionPair
    {
        ISelection GetPrimarySelection();

        ISelection GetSecondarySelection();
    }

    public interface IItemSelectionSyncFactory
    {
		/// <summary>
		/// Binds one group of flags to a checkable state; ItemSelectionSync implements the returned
		/// ISelectionBinding.
		/// </summary>
		ISelectionBinding CreateItemSelectionSync(IEnumerable<Flag> flags, IFlagFilter flagFilter, IFlagSelectionState flagIsFiltered);
    }

    public interface IFlagFilterPresenterFactory
    {
        IFlagFilterPresenter CreateFlagFilterPresenter(IFlagFilter flagFilter, IItemPropertySearch itemPropertyAnySearchFilter, ILocalServerState localServerState);
    }

    public interface IQueryForFilteredItemsFactory
    {
        /// <summary>
        /// Takes the three filters and the pagination, so the query it returns can use both the
        /// filter state and the current page.
        /// </summary>
        IQueryForFilteredItems CreateQueryForFilteredItems(IFlagFilter flagFilter, IItemPropertySearch itemPropertyAnySearchFilter, ISearchSettings anyPropertyMatchesSearchTermFilter, IPagination pagination);
    }

    public interface IPageItemsFactory
    {
        IPageItems CreatePageItems();
    }

    public interface IPaginationViewBinderFactory
    {
        IPaginationViewBinder CreatePaginationViewBinder(IPagination pagination);
    }

    public interface IPaginationFactory
    {
        /// <summary>
        /// The pagination is built over the filtered count object that SelectionStateSync writes
        /// after each change.
        /// </summary>
        IPagination CreatePagination(IFilteredCount totalItemCount);
    }

    public interface IItemListControllerFactory
    {
        IItemListController CreateItemListController(ISelection try_flag_view, ILocalServerState localServerState, IPagination pagination, IPageItems itemsOnCurrentPage, IItemPageLocator queryPageOfItem);
    }

    public interface IFlagFilterFactory
    {
        IFlagFilter CreateFlagFilter(IEnumerable<Flag> flags);
    }

    public interface ISearchSettingsFactory
    {
        ISearchSettings CreateSearchSettings(IEnumerable<string> terms);
    }

    public interface IItemPropertySearchFactory
    {
        IItemPropertySearch CreateItemPropertySearch(string propertyName);
    }

    public interface IModelViewBindingFactory
    {
        IModelViewBinding CreateModelViewBinding(ISearchSettings model);
    }

    public interface IItemPanelControllerFactory
    {
        /// <summary>
        /// Each panel controller gets the shared selection, so it can reflect and request its
        /// item's selected state.
        /// </summary>
        IItemPanelController CreateItemPanelController(Item item, ISelection selectedItems);
    }

    public interface IPaginationViewBinder
    {
        /// <summary>
        /// The view object that ItemListController places in its list view as the pagination area.
        /// </summary>
        object CurrentView { get; }
    }
}
