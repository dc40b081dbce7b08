/*
 * Reads and changes the set of selected query results, one item at a time.
 */
using Item = s4sy.IQueryResult;
using System.Collections.Generic;

namespace App.Ui
{
    public interface IItemCollection
    {
        IEnumerable<Item> SelectedItems { get; }

        void SelectItem(Item item);

        void DeselectItem(Item item);
    }
}
