/*
 * Creates search settings over the given searchable properties, with empty search text.
 */
using System.Collections.Generic;

namespace App.Ui
{
  public class SearchQueryFactory : ISearchSettingsFactory
  {
    public ISearchSettings CreateSearchSettings(IEnumerable<string> properties)
    {
      return new SearchQuery(properties);
    }
  }
}
