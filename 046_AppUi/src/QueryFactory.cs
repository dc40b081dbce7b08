/*
 * Builds an ItemLocator from the server, filters, search settings and pagination given on each
 * call. Every locator it creates shares the one standard query factory given at construction.
 */
using s4sy;
namespace App.Ui
{
  public class QueryFactory : IItemPageLocatorFactory
  {
    private readonly IStandardQueryFactory queryFactory;

    public QueryFactory(IStandardQueryFactory queryFactory)
    {
      this.queryFactory = queryFactory;
    }

    public IItemPageLocator CreateItemPageLocator(ILocalServer localServer, IFlagFilter flagFilter,
      IItemPropertySearch propertySearch, ISearchSettings searchSettings, IPagination pagination)
    {
      return new ItemLocator(localServer, flagFilter, propertySearch, searchSettings, pagination, queryFactory);
    }
  }
}
