/*
 * Runs filtered queries against the local server: a count, the current page, or every matching
 * item. The count and page queries get identical filters from ApplyFilters: searchable properties,
 * search text, one condition per flag and one per property search term. GetAllItems instead hands
 * flags, text and terms to the query factory and ignores pagination. All three run through
 * TryExecute, which stops querying once the shared server state is faulted and falls back to 0 or
 * an empty list.
 */
using s4sy;
using Item = s4sy.IQueryResult;
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  public class ItemView : IQueryForFilteredItems
  {
    private readonly IFlagFilter flagFilter;

    private readonly IItemPropertySearch propertySearch;

    private readonly ISearchSettings searchSettings;

    private readonly IStandardQueryFactory queryFactory;

    private readonly IPagination pagination;

    private readonly ILocalServer localServer;

    private readonly ILocalServerState localServerState;

    public ItemView(IFlagFilter flagFilter, IItemPropertySearch propertySearch, ISearchSettings searchSettings,
      IStandardQueryFactory queryFactory, IPagination pagination, ILocalServer localServer, ILocalServerState localServerState)
    {
      ArgumentGuard.ThrowIfNullNamed(flagFilter, "flagsMatchSpecificValuesFilter");
      ArgumentGuard.ThrowIfNullNamed(propertySearch, "propertyMatchesAnySearchTermFilter");
      ArgumentGuard.ThrowIfNullNamed(searchSettings, "anyPropertyMatchesSearchTermFilter");
      ArgumentGuard.ThrowIfNullNamed(queryFactory, "standardQueryObjectFactory");
      ArgumentGuard.ThrowIfNullNamed(pagination, "pagination");
      ArgumentGuard.ThrowIfNullNamed(localServerState, "localServerState");
      ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
      this.flagFilter = flagFilter;
      this.propertySearch = propertySearch;
      this.searchSettings = searchSettings;
      this.queryFactory = queryFactory;
      this.pagination = pagination;
      this.localServer = localServer;
      this.localServerState = localServerState;
    }

    public int GetFilteredCount()
    {
      var query = queryFactory.CreateForCount();
      ApplyFilters(query, searchSettings.SearchText);
      int count = 0;
      // A skipped or failed query yields 0 rather than an exception.
      if (TryExecute(query, ref count))
        return count;
      return 0;
    }

    public IEnumerable<Item> GetFilteredItems()
    {
      var query = queryFactory.CreateForPage();
      ApplyFilters(query, searchSettings.SearchText);
      // Page size and page number are read from pagination at call time, so each call reflects the
      // current page.
      query.PageSize = pagination.PageSize;
      query.Page = pagination.CurrentPage;
      IEnumerable<Item> items = null;
      if (TryExecute(query, ref items))
        return items;
      return new List<Item>();
    }

    public IEnumerable<Item> GetAllItems()
    {
      // ToDictionary throws when two flags share a Key. This happens before TryExecute, so that
      // exception is not caught and does not set the faulted flag.
      var query = queryFactory.CreateForFilters(flagFilter.Flags.ToDictionary(flag => flag.Key, flag => flag.Value), searchSettings.SearchText, propertySearch.SearchTerms);
      IEnumerable<Item> items = null;
      if (TryExecute(query, ref items))
        return items;
      return new List<Item>();
    }

    /// <summary>
    /// On failure, result keeps the caller's initial value. Once IsFaulted is set, every later call
    /// returns false without touching the server until something resets the flag.
    /// </summary>
    private bool TryExecute<T>(IQueryCallback<T> query, ref T result)
    {
      if (localServerState.IsFaulted) return false;
      try
      {
        result = localServer.Execute(query);
      }
      catch (Exception)
      {
        // Any exception type is caught and recorded only as the faulted flag, and its details are
        // dropped.
        localServerState.IsFaulted = true;
        return false;
      }

      return true;
    }

    private void ApplyFlags<T>(IFilterOutput<T> output)
    {
      // Each flag becomes a condition on a dotted path. For example, key "Color" with value "Red"
      // adds condition "Flags.Color" = "Red".
      foreach (Flag flag in flagFilter.Flags)
        output.AddCondition(string.Format("Flags.{0}", flag.Key), flag.Value);
    }

    private void ApplyFilters<T>(IFilterOutput<T> output, string searchText)
    {
      output.SetSearchProperties(searchSettings.AvailableTerms);
      output.SetSearchText(searchText);
      ApplyFlags(output);
      // Each term adds its own condition on the same property, so terms A and B give two
      // conditions on PropertyName.
      foreach (var term in propertySearch.SearchTerms)
        output.AddCondition(propertySearch.PropertyName, term);
    }
  }
}
