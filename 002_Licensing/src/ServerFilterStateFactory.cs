/*
 * Creates and wires the parts of one filtered, paged browsing session and returns them as a
 * ServerFilterState. Create builds a flag filter seeded with the given flags, a creator filter, a
 * search box filter over fixed columns, pagination driven by a filtered-count object, and page
 * items. It then builds a filtered-items query and a page locator over those same filter and
 * pagination instances and picks a selection. All of these go to a change-manager binding, which
 * ties the parts together. Because the instances are shared, a change to one filter is seen by the
 * query, the locator and the binding alike.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
namespace Licensing
{
	[global::System.ComponentModel.Composition.Export]
	internal class ServerFilterStateFactory : global::Licensing.IMultiSessionFactory
	{
		private readonly global::s4sy.ILocalServer localServer;
		private readonly s4synui.ISelectionPair selectionFactory;
		private readonly global::Licensing.IUiProvider uiProvider;
		private readonly s4synui.ISearchSettingsFactory searchTermBoxFilterFactory;
		private readonly s4synui.IItemPropertySearchFactory manufacturerFilterFactory;
		private readonly s4synui.IPaginationFactory paginationFactory;
		private readonly s4synui.ILocalServerStateFactory localServerStateFactory;
		private readonly s4synui.IFilteredCountFactory queryOptionsFactory;
		private readonly s4synui.IPageItemsFactory itemsOnCurrentPageFactory;
		private readonly s4synui.IQueryForFilteredItemsFactory filterQueryFactory;
		private readonly s4synui.IItemPageLocatorFactory queryPageOfItemFactory;
		private readonly s4synui.IPageUpdaterFactory stateChangeHandlerFactory;
		private readonly s4synui.ISelectionStateSyncFactory paginationChangeHandlerFactory;
		private readonly s4synui.IFilteredListBindingFactory changeManagerFactory;
		/// <summary>
		/// The columns searched by the search box, passed as they stand to the search settings
		/// factory.
		/// </summary>
		private readonly string[] searchColumns = new string[]{"Name", "Version", "Creator", " Description", "Tags"};
		public ServerFilterStateFactory(global::s4sy.ILocalServer localServer, s4synui.ISelectionPair selectionFactory, global::Licensing.IUiProvider uiProvider, s4synui.ISearchSettingsFactory searchTermBoxFilterFactory, s4synui.IItemPropertySearchFactory manufacturerFilterFactory, s4synui.IPaginationFactory paginationFactory, s4synui.ILocalServerStateFactory localServerStateFactory, s4synui.IFilteredCountFactory queryOptionsFactory, s4synui.IPageItemsFactory itemsOnCurrentPageFactory, s4synui.IQueryForFilteredItemsFactory filterQueryFactory, s4synui.IItemPageLocatorFactory queryPageOfItemFactory, s4synui.IPageUpdaterFactory stateChangeHandlerFactory, s4synui.ISelectionStateSyncFactory paginationChangeHandlerFactory, s4synui.IFilteredListBindingFactory changeManagerFactory)
		{
			this.localServer = localServer;
			this.selectionFactory = selectionFactory;
			this.uiProvider = uiProvider;
			this.searchTermBoxFilterFactory = searchTermBoxFilterFactory;
			this.manufacturerFilterFactory = manufacturerFilterFactory;
			this.paginationFactory = paginationFactory;
			this.localServerStateFactory = localServerStateFactory;
			this.queryOptionsFactory = queryOptionsFactory;
			this.itemsOnCurrentPageFactory = itemsOnCurrentPageFactory;
			this.filterQueryFactory = filterQueryFactory;
			this.queryPageOfItemFactory = queryPageOfItemFactory;
			this.stateChangeHandlerFactory = stateChangeHandlerFactory;
			this.paginationChangeHandlerFactory = paginationChangeHandlerFactory;
			this.changeManagerFactory = changeManagerFactory;
		}
		public global::Licensing.IMultiSession Create(bool multiSelection, global::System.Collections.Generic.IEnumerable<s4synui.Flag> flags = null, global::s4sy.IQueryResult preselectedItem = null)
		{
			// A null flag list is treated as empty, so the flag filter is left with no added
			// flags.
			if (flags is null) { flags = global::System.Array.Empty<s4synui.Flag>(); }
			// A flag filter is requested from the UI provider on each call before the given flags
			// are added to it.
			s4synui.IFlagFilter flagFilter = this.uiProvider.GetUi();
			s4synui.IFilteredCount queryOptions;
			s4synui.IItemPropertySearch manufacturerFilter;
			s4synui.ISearchSettings searchTermBoxFilter;
			s4synui.IPagination pagination;
			s4synui.IPageItems itemsOnCurrentPage;
			s4synui.IQueryForFilteredItems filterQuery;
			s4synui.IItemPageLocator queryPageOfItem;
			s4synui.ISelection selection;
			s4synui.ILocalServerState localServerState;
			global::System.IDisposable changeManager;
			foreach (s4synui.Flag flag in flags)
			{
				flagFilter.AddFlag(flag);
			}
			queryOptions = this.queryOptionsFactory.CreateFilteredCount();
			// The creator filter matches the "Creator" column, which is also one of the search box
			// columns.
			manufacturerFilter = this.manufacturerFilterFactory.CreateItemPropertySearch("Creator");
			searchTermBoxFilter = this.searchTermBoxFilterFactory.CreateSearchSettings(this.searchColumns);
			// Pagination and the change manager receive the same filtered-count object.
			pagination = this.paginationFactory.CreatePagination(queryOptions);
			itemsOnCurrentPage = this.itemsOnCurrentPageFactory.CreatePageItems();
			// The query and the page locator below are built from the same filter and pagination
			// instances, so both act on the same filtering.
			filterQuery = this.filterQueryFactory.CreateQueryForFilteredItems(flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
			queryPageOfItem = this.queryPageOfItemFactory.CreateItemPageLocator(this.localServer, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
			// Multi-selection sessions use the secondary selection, and single-selection sessions
			// use the primary one.
			selection = multiSelection ? this.selectionFactory.GetSecondarySelection() : this.selectionFactory.GetPrimarySelection();
			// A preselected item is applied only in single-selection mode, before the change
			// manager is created. The selection must implement IItemCollection for this cast to
			// succeed.
			if ((preselectedItem != null) && !multiSelection)
			{
				((s4synui.IItemCollection)selection).SelectItem(preselectedItem);
			}
			localServerState = this.localServerStateFactory.CreateLocalServerState();
			// The binding receives every part along with both handler factories. Disposing the
			// returned ServerFilterState disposes it.
			changeManager = this.changeManagerFactory.CreateFilteredListBinding(this.stateChangeHandlerFactory, this.paginationChangeHandlerFactory, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination, itemsOnCurrentPage, filterQuery, queryPageOfItem, selection, localServerState, queryOptions);
			return new global::Licensing.ServerFilterState
			(
				this.localServer,
				selection,
				flagFilter,
				manufacturerFilter,
				searchTermBoxFilter,
				pagination,
				localServerState,
				itemsOnCurrentPage,
				changeManager
			);
		}
	}
}
