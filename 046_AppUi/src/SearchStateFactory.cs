namespace App.Ui
{
  /// <summary>
  /// Binds search settings to the state from the provider.
  /// </summary>
  public class SearchStateFactory : IModelViewBindingFactory
  {
    private readonly IStateProvider stateProvider;

    public SearchStateFactory(IStateProvider stateProvider)
    {
      this.stateProvider = stateProvider;
    }

    public IModelViewBinding CreateModelViewBinding(ISearchSettings searchSettings)
    {
      // vuiy is called on every creation.
      return new ModelViewBinding(searchSettings, stateProvider.vuiy());
    }
  }
}
