namespace App.Ui
{
  /// <summary>
  /// Builds the flag filter presenter from the shared server, query factory and search context.
  /// </summary>
  public class SearchFactory : IFlagFilterPresenterFactory
  {
    private readonly ILocalServer localServer;

    private readonly IQueryObjectFactory queryFactory;

    private readonly ISearchContext searchContext;

    public SearchFactory(ILocalServer localServer, IQueryObjectFactory queryFactory, ISearchContext searchContext)
    {
      this.localServer = localServer;
      this.queryFactory = queryFactory;
      this.searchContext = searchContext;
    }

    public IFlagFilterPresenter CreateFlagFilterPresenter(IFlagFilter flagFilter, IItemPropertySearch propertySearch,
      ILocalServerState serverState)
    {
      // dwex is called again on every creation, not once per factory.
      return new FlagFilterPresenter(searchContext.dwex(), queryFactory, localServer, flagFilter, serverState, propertySearch);
    }
  }
}
