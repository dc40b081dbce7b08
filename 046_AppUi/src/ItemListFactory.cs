/*
 * Creates an ItemSelectionSync from the given flags, flag filter and selection state, passed
 * through in the same order.
 */
using BRASATRA.Sync.UI.Interfaces;
using System.Collections.Generic;

namespace App.Ui
{
  public class ItemListFactory : IItemSelectionSyncFactory
  {
    public ISelectionBinding CreateItemSelectionSync(IEnumerable<Flag> flags, IFlagFilter flagFilter, IFlagSelectionState selectionState)
    {
      return new ItemSelectionSync(flags, flagFilter, selectionState);
    }
  }
}
