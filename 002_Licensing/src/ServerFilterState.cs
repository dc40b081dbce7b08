/*
 * Holds the parts of one filtered, paged browsing session over the local server: selection, flag
 * filter, creator filter, search box filter, pagination, page items and server state. It also
 * holds the object that reacts to changes among them. Beyond exposing these parts, its only
 * behaviour is Dispose. All nine constructor arguments must be non-null.
 */
using System;
namespace Licensing
{
	internal class ServerFilterState : global::Licensing.IMultiSession, global::System.IDisposable
	{
		/// <summary>
		/// Kept only so that Dispose can release it. No property exposes it.
		/// </summary>
		private readonly global::System.IDisposable changeManager;
		private global::s4sy.ILocalServer localServer;
		private s4synui.ILocalServerState localServerState;
		private s4synui.IPageItems itemsOnCurrentPage;
		private s4synui.ISelection selection;
		private s4synui.IFlagFilter flagFilter;
		private s4synui.IItemPropertySearch manufacturerFilter;
		private s4synui.ISearchSettings searchTermBoxFilter;
		private s4synui.IPagination pagination;
		public ServerFilterState(global::s4sy.ILocalServer localServer, s4synui.ISelection selection, s4synui.IFlagFilter flagFilter, s4synui.IItemPropertySearch manufacturerFilter, s4synui.ISearchSettings searchTermBoxFilter, s4synui.IPagination pagination, s4synui.ILocalServerState localServerState, s4synui.IPageItems itemsOnCurrentPage, global::System.IDisposable manageServerStateAndFilterAndPaginationChanges)
		{
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(selection, "selection");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(flagFilter, "flagFilter");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(manufacturerFilter, "manufacturerFilter");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(searchTermBoxFilter, "searchTermBoxFilter");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(pagination, "pagination");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(localServerState, "localServerState");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, "itemsOnCurrentPage");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(manageServerStateAndFilterAndPaginationChanges, "manageServerStateAndFilterAndPaginationChanges");
			this.LocalServer = localServer;
			this.Selection = selection;
			this.FlagFilter = flagFilter;
			this.ManufacturerFilter = manufacturerFilter;
			this.SearchTermBoxFilter = searchTermBoxFilter;
			this.Pagination = pagination;
			this.LocalServerState = localServerState;
			this.ItemsOnCurrentPage = itemsOnCurrentPage;
			this.changeManager = manageServerStateAndFilterAndPaginationChanges;
		}
		/// <summary>
		/// Each property has a private setter that is used only by the constructor, so a session's
		/// parts do not change once it is built.
		/// </summary>
		public global::s4sy.ILocalServer LocalServer
		{
			get
			{
				return this.localServer;
			}
			private set
			{
				this.localServer = value;
			}
		}
		public s4synui.ILocalServerState LocalServerState
		{
			get
			{
				return this.localServerState;
			}
			private set
			{
				this.localServerState = value;
			}
		}
		public s4synui.IPageItems ItemsOnCurrentPage
		{
			get
			{
				return this.itemsOnCurrentPage;
			}
			private set
			{
				this.itemsOnCurrentPage = value;
			}
		}
		public s4synui.ISelection Selection
		{
			get
			{
				return this.selection;
			}
			private set
			{
				this.selection = value;
			}
		}
		public s4synui.IFlagFilter FlagFilter
		{
			get
			{
				return this.flagFilter;
			}
			private set
			{
				this.flagFilter = value;
			}
		}
		public s4synui.IItemPropertySearch ManufacturerFilter
		{
			get
			{
				return this.manufacturerFilter;
			}
			private set
			{
				this.manufacturerFilter = value;
			}
		}
		public s4synui.ISearchSettings SearchTermBoxFilter
		{
			get
			{
				return this.searchTermBoxFilter;
			}
			private set
			{
				this.searchTermBoxFilter = value;
			}
		}
		public s4synui.IPagination Pagination
		{
			get
			{
				return this.pagination;
			}
			private set
			{
				this.pagination = value;
			}
		}
		/// <summary>
		/// Disposes the server state first and then the change manager. The server state must
		/// implement IDisposable or the cast throws. The selection, filters and pagination are not
		/// disposed here.
		/// </summary>
		public void Dispose()
		{
			((global::System.IDisposable)this.LocalServerState).Dispose();
			this.changeManager.Dispose();
		}
	}
}
