using System;

namespace s4fgi
{
    public interface IResultsView
    {
        event Action ButtonClicked;
        System.Collections.Generic.IEnumerable<object> GetToolbarItems();
        void ShowButton();
        void HideButton();
    }
}
