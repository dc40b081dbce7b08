/*
 * Builds a FlagFilterPresenter for a given flag filter, property search and server state. Each
 * presenter gets a new sub view from the search context, while all presenters share the local
 * server and query factory supplied at construction.
 */
using s4sy;
using BRASATRA.Sync.UI.Interfaces;
namespace App.Ui
{
  public class SearchFactory : IFlagFilterPresenterFactory
  {
    private readonly ILocalServer localServer;

    private readonly IStandardQueryFactory queryFactory;

    private readonly ISubViewFactory searchContext;

    public SearchFactory(ILocalServer localServer, IStandardQueryFactory queryFactory, ISubViewFactory searchContext)
    {
      this.localServer = localServer;
      this.queryFactory = queryFactory;
      this.searchContext = searchContext;
    }

    public IFlagFilterPresenter CreateFlagFilterPresenter(IFlagFilter flagFilter, IItemPropertySearch propertySearch,
      ILocalServerState serverState)
    {
      return new FlagFilterPresenter(searchContext.CreateSubView(), queryFactory, localServer, flagFilter, serverState, propertySearch);
    }
  }
}
