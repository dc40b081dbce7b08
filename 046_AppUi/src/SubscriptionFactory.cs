/*
 * Creates a CurrentPageUpdater for the given pagination, page items and query, returned only as an
 * IDisposable.
 */
using System;

namespace App.Ui
{
  public class SubscriptionFactory : IPageUpdaterFactory
  {
    public IDisposable CreatePageUpdater(IPagination pagination, IPageItems pageItems, IQueryForFilteredItems query)
    {
      return new CurrentPageUpdater(pagination, pageItems, query);
    }
  }
}
