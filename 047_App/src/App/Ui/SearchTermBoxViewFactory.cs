/*
 * Implements the search box factory by returning a new SearchTermBoxView each time.
 */
using BRASATRA.Sync.UI.Interfaces;

namespace App.Ui
{
  public class SearchTermBoxViewFactory : ISearchTermBoxViewFactory
  {
    public ISearchTermBoxView CreateSearchTermBoxView()
    {
      return new SearchTermBoxView();
    }
  }
}
