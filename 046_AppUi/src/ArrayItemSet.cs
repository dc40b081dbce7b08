/*
 * Keeps a selection of at most one item, because selecting replaces the whole sequence with a
 * one-element array and clearing replaces it with an empty one. Items are compared by Id.
 * SelectionChanged is raised only when the content actually changes, so reselecting the current Id
 * does nothing.
 */
using S4.Core;
using Item = s4sy.IQueryResult;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Ui
{
  public class ArrayItemSet : ISelection, IItemCollection
  {
    private IEnumerable<Item> selectedItems;

    public ArrayItemSet()
    {
      SelectedItems = new Item[0];
    }

    public IEnumerable<Item> SelectedItems
    {
      get => selectedItems;
      private set => selectedItems = value;
    }

    public event Action SelectionChanged;

    public void ClearSelection()
    {
      if (!SelectedItems.Any()) return;
      SelectedItems = new Item[0];
      EventRaiser.Raise(SelectionChanged);
    }

    public void DeselectItem(Item item)
    {
      // Clears only if the given item's Id is the one selected; other items leave the selection
      // alone.
      if (!SelectedItems.All(selected => selected.Id != item.Id))
        ClearSelection();
    }

    public void SelectItem(Item item)
    {
      if (SelectedItems.Any(selected => selected.Id == item.Id))
        return;
      // This replaces rather than adds: selecting B while A is selected leaves only B.
      SelectedItems = new[] { item };
      EventRaiser.Raise(SelectionChanged);
    }
  }
}
