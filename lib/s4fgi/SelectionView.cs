using System;

namespace s4fgi
{
    public interface SelectionView
    {
        event Action Toggled;
        System.Collections.Generic.IEnumerable<object> GetItems();
        bool Locked { get; set; }
    }
}
