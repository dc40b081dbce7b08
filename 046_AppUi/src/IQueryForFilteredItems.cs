/*
 * Queries for the current page's items, the filtered count, and all matching items.
 */
using Item = s4sy.IQueryResult;
using System.Collections.Generic;

namespace App.Ui
{
    public interface IQueryForFilteredItems
    {
        IEnumerable<Item> GetFilteredItems();

        int GetFilteredCount();

        IEnumerable<Item> GetAllItems();
    }
}
