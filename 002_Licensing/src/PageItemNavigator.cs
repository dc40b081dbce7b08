/*
 * Moves a single selection one item forward or backward through paged results when a list view
 * requests the next or previous item. Each request first switches the current page to the one that
 * holds the selected item and finds the item's index there. It then moves within that page, or, at
 * a page edge, moves to the first item of the next page or the last item of the previous one. The
 * fields selectedIndex, selectedItem, movePrevious and step are set afresh on each request and
 * only carry values between the steps of Navigate.
 */
using System.ComponentModel.Composition;
using System.Linq;
namespace Licensing
{
	internal class PageItemNavigator
	{
		private readonly s4synui.IPageItems itemsOnCurrentPage;
		private readonly s4synui.IPageState currentPage;
		private readonly s4synui.IItemCollection itemSelector;
		private readonly s4synui.IItemPageLocator queryPageOfItem;
		private int selectedIndex;
		private global::s4sy.IQueryResult selectedItem;
		private bool movePrevious;
		private int step;
		public PageItemNavigator(s4synui.IPageItems itemsOnCurrentPage, s4synui.IPageState currentPage, s4synui.IItemCollection itemSelector, s4synui.IItemPageLocator queryPageOfItem, s4syui.IListView scrollItemSelectionControl)
		{
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(itemsOnCurrentPage, "itemsOnCurrentPage");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(currentPage, "currentPage");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(itemSelector, "itemSelector");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(queryPageOfItem, "queryPageOfItem");
			global::Geometry.ArgumentGuard.ThrowIfNullNamed(scrollItemSelectionControl, "scrollItemSelectionControl");
			this.itemsOnCurrentPage = itemsOnCurrentPage;
			this.currentPage = currentPage;
			this.itemSelector = itemSelector;
			this.queryPageOfItem = queryPageOfItem;
			// The handlers are attached once here, so every later request from the control drives
			// this navigator.
			scrollItemSelectionControl.NextItemRequested += this.OnMoveNext;
			scrollItemSelectionControl.PreviousItemRequested += this.OnMovePrevious;
		}
		private void OnMoveNext()
		{
			this.movePrevious = false;
			this.Navigate();
		}
		private void OnMovePrevious()
		{
			this.movePrevious = true;
			this.Navigate();
		}
		private void Navigate()
		{
			// With no selection or with several selected items, a request does nothing.
			if (this.HasNoSingleSelection())
			{
				return;
			}
			// This must run before FindSelectedIndex, so that the index search and the edge checks
			// use the page located for the selected item.
			this.SyncCurrentPageWithSelection();
			this.FindSelectedIndex();
			this.SetStep();
			if (this.CanMoveWithinPage())
			{
				this.MoveWithinPage();
			}
			else
			{
				if (this.CanMoveToOtherPage())
				{
					this.MoveToOtherPage();
				}
			}
		}
		private bool HasNoSingleSelection()
		{
			return !(global::System.Linq.Enumerable.Count<global::s4sy.IQueryResult>(this.itemSelector.SelectedItems) == 1);
		}
		private void SyncCurrentPageWithSelection()
		{
			this.selectedItem = global::System.Linq.Enumerable.First<global::s4sy.IQueryResult>(this.itemSelector.SelectedItems);
			int page = this.queryPageOfItem.LocatePage(this.selectedItem);
			if (this.currentPage.CurrentPage != page)
			{
				this.currentPage.CurrentPage = page;
			}
		}
		private void FindSelectedIndex()
		{
			// Linear scan by Id. If no item on the page matches, selectedIndex keeps its value
			// from the previous request.
			for (int index = 0; (index < global::System.Linq.Enumerable.Count<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items)); index++)
			{
				if (this.selectedItem.Id == global::System.Linq.Enumerable.ElementAt<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items, index).Id)
				{
					this.selectedIndex = index;
				}
			}
		}
		private void SetStep()
		{
			if (this.movePrevious)
			{
				// step is added to selectedIndex when moving within a page and to CurrentPage when
				// changing pages.
				this.step = -1;
				return;
			}
			else
			{
				this.step = 1;
				return;
			}
		}
		private bool CanMoveWithinPage()
		{
			if (this.movePrevious)
			{
				return this.selectedIndex > 0;
			}
			else
			{
				// Example: with 10 items on the page, index 8 can move to 9, but index 9 is the
				// last item and falls through to the page change.
				return this.selectedIndex < (global::System.Linq.Enumerable.Count<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items) - 1);
			}
		}
		private void MoveWithinPage()
		{
			this.itemSelector.DeselectItem(this.selectedItem);
			// Example: moving back from index 3 deselects that item and selects index 2 on the
			// same page.
			this.itemSelector.SelectItem(global::System.Linq.Enumerable.ElementAt<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items, (this.selectedIndex + this.step)));
		}
		private bool CanMoveToOtherPage()
		{
			if (this.movePrevious)
			{
				// Page numbers are 1-based: page 1 has no previous page and PageCount is the last page
				// number.
				return this.currentPage.CurrentPage > 1;
			}
			else
			{
				// A forward move is allowed only while the current page is below PageCount, the
				// last page number.
				return this.currentPage.CurrentPage < this.currentPage.PageCount;
			}
		}
		private void MoveToOtherPage()
		{
			this.itemSelector.DeselectItem(this.selectedItem);
			// The page changes between deselecting and selecting, so the target index below is
			// taken from the new page's items.
			this.currentPage.CurrentPage += this.step;
			this.itemSelector.SelectItem(global::System.Linq.Enumerable.ElementAt<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items, this.GetTargetIndexOnNewPage()));
		}
		private int GetTargetIndexOnNewPage()
		{
			if (this.movePrevious)
			{
				// Going backward lands on the last item of the previous page, and going forward
				// lands on the first item of the next page.
				return (global::System.Linq.Enumerable.Count<global::s4sy.IQueryResult>(this.itemsOnCurrentPage.Items) - 1);
			}
			else
			{
				return 0;
			}
		}
	}
	/// <summary>
	/// Exported factory that wires a new navigator to the given page parts and list view on each
	/// call.
	/// </summary>
	[global::System.ComponentModel.Composition.Export]
	internal class PageItemNavigatorFactory : global::Licensing.IBuilderG
	{
		public global::Licensing.PageItemNavigator Create(s4synui.IPageItems itemsOnCurrentPage, s4synui.IPageState currentPage, s4synui.IItemCollection itemSelector, s4synui.IItemPageLocator queryPageOfItem, s4syui.IListView scrollItemSelectionControl)
		{
			return new global::Licensing.PageItemNavigator(itemsOnCurrentPage, currentPage, itemSelector, queryPageOfItem, scrollItemSelectionControl);
		}
	}
}
