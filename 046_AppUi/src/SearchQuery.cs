/*
 * Holds the list of searchable properties, set once at construction and stored as given rather
 * than copied, and the current search text, which starts empty. Every assignment to SearchText
 * raises SettingsChanged, even when the text is unchanged.
 */
using S4.Core;
using System;
using System.Collections.Generic;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  internal class SearchQuery : ISearchSettings
  {
    private string searchText;
    private IEnumerable<string> availableTerms;

    public SearchQuery(IEnumerable<string> properties)
    {
      ArgumentGuard.ThrowIfNullNamed(properties, "properties");
      AvailableTerms = properties;
      searchText = string.Empty;
    }

    public IEnumerable<string> AvailableTerms
    {
      get => availableTerms;
      private set => availableTerms = value;
    }

    public string SearchText
    {
      get => searchText;
      set
      {
        searchText = value;
        EventRaiser.Raise(SettingsChanged);
      }
    }

    public event Action SettingsChanged;
  }
}
