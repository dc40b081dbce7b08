/*
 * A settable count of filtered items that announces changes through CountChanged.
 */
using System;

namespace App.Ui
{
	public interface IFilteredCount
    {
        event Action CountChanged;

        int Count { get; set; }
    }
}
