using S4.Core;
using Item = s4sy.IQueryResult;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Ui
{
  /// <summary>
  /// Selection that allows many items at once, with items told apart by Id rather than by
  /// reference.
  /// </summary>
  public class HashItemSet : ISelection, IItemCollection
  {
    private readonly HashSet<Item> selectedItems = new HashSet<Item>();

    public IEnumerable<Item> SelectedItems => selectedItems;

    public event Action SelectionChanged;

    public void ClearSelection()
    {
      // An already empty selection raises no event.
      if (!SelectedItems.Any()) return;
      selectedItems.Clear();
      EventRaiser.Raise(SelectionChanged);
    }

    public void DeselectItem(Item item)
    {
      // SingleOrDefault throws if two selected items share one Id; SelectItem keeps that from
      // happening.
      var selected = SelectedItems.SingleOrDefault(candidate => candidate.Id == item.Id);
      if (selected == null) return;
      selectedItems.Remove(selected);
      EventRaiser.Raise(SelectionChanged);
    }

    public void SelectItem(Item item)
    {
      // An item whose Id is already selected is ignored, so the set holds each Id once.
      if (SelectedItems.Any(candidate => candidate.Id == item.Id)) return;
      selectedItems.Add(item);
      EventRaiser.Raise(SelectionChanged);
    }
  }
}
