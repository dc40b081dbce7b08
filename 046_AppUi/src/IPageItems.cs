/*
 * Holds the items shown on the current page and announces when they are replaced.
 */
using Item = s4sy.IQueryResult;
using System;
using System.Collections.Generic;

namespace App.Ui
{
    public interface IPageItems
    {
        event Action ItemsChanged;

        IEnumerable<Item> Items { get; set; }
    }
}
