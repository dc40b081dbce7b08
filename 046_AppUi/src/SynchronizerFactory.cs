/*
 * Creates a SelectionStateSync from ten collaborators, passed on in the order received. The result
 * is returned only as an IDisposable, so disposing it is all a caller can do with it.
 */
using System;

namespace App.Ui
{
  public class SynchronizerFactory : ISelectionStateSyncFactory
  {
    public IDisposable CreateSelectionStateSync(ISelection selection, IFlagFilter flagFilter,
      IItemPropertySearch propertySearch, ISearchSettings searchSettings, IPagination pagination,
      ILocalServerState serverState, IFilteredCount filteredCount, IPageItems pageItems, IQueryForFilteredItems query,
      IItemPageLocator pageLocator)
    {
      return new SelectionStateSync(selection, flagFilter, propertySearch, searchSettings, pagination, serverState,
        filteredCount, pageItems, query, pageLocator);
    }
  }
}
