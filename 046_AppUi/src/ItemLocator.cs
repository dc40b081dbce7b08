/*
 * Finds the page an item falls on under the current filters. LocatePage reads the flags, search
 * text, property search terms and page size at call time. It builds one page-of-item query from
 * them, runs it on the local server and returns the integer result as is.
 */
using s4sy;
using Item = s4sy.IQueryResult;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  internal class ItemLocator : IItemPageLocator
  {
    private readonly ILocalServer localServer;

    private readonly IFlagFilter flagFilter;

    private readonly IItemPropertySearch propertySearch;

    private readonly ISearchSettings searchSettings;

    private readonly IPagination pagination;

    private readonly IStandardQueryFactory queryFactory;

    public ItemLocator(ILocalServer localServer, IFlagFilter flagFilter, IItemPropertySearch propertySearch,
      ISearchSettings searchSettings, IPagination pagination, IStandardQueryFactory queryFactory)
    {
      ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
      ArgumentGuard.ThrowIfNullNamed(flagFilter, "flagsMatchSpecificValuesFilter");
      ArgumentGuard.ThrowIfNullNamed(propertySearch, "propertyMatchesAnySearchTermFilter");
      ArgumentGuard.ThrowIfNullNamed(searchSettings, "anyPropertyMatchesSearchTermFilter");
      ArgumentGuard.ThrowIfNullNamed(pagination, "pagination");
      ArgumentGuard.ThrowIfNullNamed(queryFactory, "standardQueryObjectFactory");
      this.localServer = localServer;
      this.flagFilter = flagFilter;
      this.propertySearch = propertySearch;
      this.searchSettings = searchSettings;
      this.pagination = pagination;
      this.queryFactory = queryFactory;
    }

    public int LocatePage(Item item)
    {
      // ToDictionary throws if two flags share a Key. There is no try/catch here, so that
      // exception or a server exception reaches the caller, and no server state is marked faulted.
      return localServer.Execute(queryFactory.CreateForPageOfItem(item.Id, pagination.PageSize,
        flagFilter.Flags.ToDictionary(flag => flag.Key, flag => flag.Value), searchSettings.SearchText, propertySearch.SearchTerms));
    }
  }
}
