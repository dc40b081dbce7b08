/*
 * Builds a FilteredListBinding from the twelve collaborators it receives and passes them on
 * unchanged and in the same order. The result is returned only as an IDisposable, so disposing it
 * is all a caller can do with it.
 */
using System;

namespace App.Ui
{
  public class BindingFactory : IFilteredListBindingFactory
  {
    public IDisposable CreateFilteredListBinding(IPageUpdaterFactory pageUpdaterFactory,
      ISelectionStateSyncFactory selectionStateSyncFactory, IFlagFilter flagFilter, IItemPropertySearch propertySearch,
      ISearchSettings searchSettings, IPagination pagination, IPageItems pageItems, IQueryForFilteredItems query,
      IItemPageLocator pageLocator, ISelection selection, ILocalServerState serverState, IFilteredCount filteredCount)
    {
      return new FilteredListBinding(pageUpdaterFactory, selectionStateSyncFactory, flagFilter, propertySearch,
        searchSettings, pagination, pageItems, query, pageLocator, selection, serverState, filteredCount);
    }
  }
}
