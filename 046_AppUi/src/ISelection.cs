/*
 * Selected items with change notification and a way to clear them all.
 */
using System;

namespace App.Ui
{
    public interface ISelection : IItemCollection
    {
        event Action SelectionChanged;

        void ClearSelection();
    }
}
