/*
 * Holds the items of the current page, starting with none, and raises ItemsChanged on every
 * assignment. The sequence is stored as given, not copied.
 */
using S4.Core;
using Item = s4sy.IQueryResult;
using System;
using System.Collections.Generic;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  public class SearchResults : IPageItems
  {
    private IEnumerable<Item> items = new Item[0];

    public IEnumerable<Item> Items
    {
      get => items;
      set
      {
        ArgumentGuard.ThrowIfNull(value);
        items = value;
        EventRaiser.Raise(ItemsChanged);
      }
    }

    public event Action ItemsChanged;
  }
}
