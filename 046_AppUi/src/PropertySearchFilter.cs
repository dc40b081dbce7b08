/*
 * Holds a set of search terms for one fixed, non-empty property name and raises SearchTermsChanged
 * whenever the terms are replaced or cleared.
 */
using S4.Core;
using System;
using System.Collections.Generic;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  internal class PropertySearchFilter : IItemPropertySearch
  {
    private HashSet<string> searchTerms;

    private string propertyName;

    public PropertySearchFilter(string propertyName)
    {
      ArgumentGuard.ThrowIfNullNamed(propertyName, "propertyName");
      if (string.Empty == propertyName) throw new ArgumentException("Invalid property.");
      searchTerms = new HashSet<string>();
      PropertyName = propertyName;
    }

    public string PropertyName
    {
      get => propertyName;
      private set => propertyName = value;
    }

    public IEnumerable<string> SearchTerms
    {
      // The getter hands out the live set, not a copy.
      get => searchTerms;
      set
      {
        // The setter copies the given terms into a new set, dropping duplicates by ordinal string
        // equality, so later changes to the caller's sequence do not leak in.
        searchTerms = new HashSet<string>(value);
        EventRaiser.Raise(SearchTermsChanged);
      }
    }

    public event Action SearchTermsChanged;

    public void ClearSearchTerms()
    {
      searchTerms.Clear();
      EventRaiser.Raise(SearchTermsChanged);
    }
  }
}
