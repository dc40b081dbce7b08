/*
 * Returns a new, empty SearchResults on each call.
 */
namespace App.Ui
{
  public class SearchResultsFactory : IPageItemsFactory
  {
    public IPageItems CreatePageItems()
    {
      return new SearchResults();
    }
  }
}
