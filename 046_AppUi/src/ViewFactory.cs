/*
 * Builds an ItemView for the given filters, search settings and pagination, sharing the query
 * factory and local server fixed at construction. It asks the state factory for a server state on
 * each call instead of receiving one. Whether views share a fault flag therefore depends on what
 * that factory returns.
 */
using s4sy;
namespace App.Ui
{
  public class ViewFactory : IQueryForFilteredItemsFactory
  {
    private readonly IStandardQueryFactory queryFactory;

    private readonly ILocalServer localServer;

    private readonly ILocalServerStateFactory serverStateFactory;

    public ViewFactory(IStandardQueryFactory queryFactory, ILocalServer localServer, ILocalServerStateFactory serverStateFactory)
    {
      this.queryFactory = queryFactory;
      this.localServer = localServer;
      this.serverStateFactory = serverStateFactory;
    }

    public IQueryForFilteredItems CreateQueryForFilteredItems(IFlagFilter flagFilter, IItemPropertySearch propertySearch,
      ISearchSettings searchSettings, IPagination pagination)
    {
      return new ItemView(flagFilter, propertySearch, searchSettings, queryFactory, pagination, localServer,
        serverStateFactory.CreateLocalServerState());
    }
  }
}
