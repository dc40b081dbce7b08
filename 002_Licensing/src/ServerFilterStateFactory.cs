using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
namespace Licensing
{
	/// <summary>
	/// Builds a complete filtered and paged server listing session from many smaller factories.
	/// </summary>
	[global::System.ComponentModel.Composition.Export]
	internal class ServerFilterStateFactory : global::Licensing.IMultiSessionFactory
	{
		private readonly global::s4sy.ILocalServer localServer;
		private readonly global::s4synui.uftg selectionFactory;
		private readonly global::Licensing.IUiProvider uiProvider;
		private readonly global::s4synui.uftu searchTermBoxFilterFactory;
		private readonly global::s4synui.uftv manufacturerFilterFactory;
		private readonly global::s4synui.uftt paginationFactory;
		private readonly global::s4synui.uftn localServerStateFactory;
		private readonly global::s4synui.uftr queryOptionsFactory;
		private readonly global::s4synui.uftm itemsOnCurrentPageFactory;
		private readonly global::s4synui.uftj filterQueryFactory;
		private readonly global::s4synui.ufsv queryPageOfItemFactory;
		private readonly global::s4synui.ufto stateChangeHandlerFactory;
		private readonly global::s4synui.uftq paginationChangeHandlerFactory;
		private readonly global::s4synui.uftp changeManagerFactory;
		/// <summary>
		/// The leading space in " Description" is part of the column name passed to the search
		/// filter.
		/// </summary>
		private readonly string[] searchColumns = new string[]{"Name", "Version", "Creator", " Description", "Tags"};
		public ServerFilterStateFactory(global::s4sy.ILocalServer localServer, global::s4synui.uftg selectionFactory, global::Licensing.IUiProvider uiProvider, global::s4synui.uftu searchTermBoxFilterFactory, global::s4synui.uftv manufacturerFilterFactory, global::s4synui.uftt paginationFactory, global::s4synui.uftn localServerStateFactory, global::s4synui.uftr queryOptionsFactory, global::s4synui.uftm itemsOnCurrentPageFactory, global::s4synui.uftj filterQueryFactory, global::s4synui.ufsv queryPageOfItemFactory, global::s4synui.ufto stateChangeHandlerFactory, global::s4synui.uftq paginationChangeHandlerFactory, global::s4synui.uftp changeManagerFactory)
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
		/// <summary>
		/// flags are applied to the flag filter before any query is built, so the first query
		/// already uses them.
		/// </summary>
		public global::Licensing.IMultiSession Create(bool multiSelection, global::System.Collections.Generic.IEnumerable<global::s4synui.ufsj> flags = null, global::s4sy.IQueryResult preselectedItem = null)
		{
			// A null flags argument is treated as no flags.
			if (flags is null) { flags = global::System.Array.Empty<global::s4synui.ufsj>(); }
			global::s4synui.ufsm flagFilter = this.uiProvider.GetUi();
			global::s4synui.ufsr queryOptions;
			global::s4synui.ufst manufacturerFilter;
			global::s4synui.ufsk searchTermBoxFilter;
			global::s4synui.ufss pagination;
			global::s4synui.ufsp itemsOnCurrentPage;
			global::s4synui.ufur filterQuery;
			global::s4synui.ufsu queryPageOfItem;
			global::s4synui.ufsn selection;
			global::s4synui.ufsq localServerState;
			global::System.IDisposable changeManager;
			foreach (global::s4synui.ufsj flag in flags)
			{
				flagFilter.ygyk(flag);
			}
			queryOptions = this.queryOptionsFactory.rjui();
			// Filters by the "Creator" column, which is also one of the search columns.
			manufacturerFilter = this.manufacturerFilterFactory.mhtg("Creator");
			searchTermBoxFilter = this.searchTermBoxFilterFactory.xkuy(this.searchColumns);
			// Pagination depends on queryOptions, so queryOptions must be created first.
			pagination = this.paginationFactory.ncix(queryOptions);
			itemsOnCurrentPage = this.itemsOnCurrentPageFactory.lccf();
			filterQuery = this.filterQueryFactory.qeew(flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
			// Receives the same filter and pagination objects as the query, so page lookups agree
			// with what is listed.
			queryPageOfItem = this.queryPageOfItemFactory.otsj(this.localServer, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
			selection = multiSelection ? this.selectionFactory.cvtc() : this.selectionFactory.cvtb();
			// A preselected item is applied only in single selection mode and is ignored when
			// multiSelection is true.
			if ((preselectedItem != null) && !multiSelection)
			{
				((global::s4synui.ufso)selection).wepq(preselectedItem);
			}
			localServerState = this.localServerStateFactory.lvvy();
			// Every part is passed to the change manager, which links them; disposing the returned
			// state tears this down.
			changeManager = this.changeManagerFactory.ulgv(this.stateChangeHandlerFactory, this.paginationChangeHandlerFactory, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination, itemsOnCurrentPage, filterQuery, queryPageOfItem, selection, localServerState, queryOptions);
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
