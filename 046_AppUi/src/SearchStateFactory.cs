/*
 * Binds the given search settings to a new search term box view, creating one view per call from
 * the view factory fixed at construction.
 */
using BRASATRA.Sync.UI.Interfaces;
namespace App.Ui
{
  public class SearchStateFactory : IModelViewBindingFactory
  {
    private readonly ISearchTermBoxViewFactory stateProvider;

    public SearchStateFactory(ISearchTermBoxViewFactory stateProvider)
    {
      this.stateProvider = stateProvider;
    }

    public IModelViewBinding CreateModelViewBinding(ISearchSettings searchSettings)
    {
      return new ModelViewBinding(searchSettings, stateProvider.CreateSearchTermBoxView());
    }
  }
}
