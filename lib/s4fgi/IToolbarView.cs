using System.Collections.Generic;

namespace s4fgi
{
    /// <summary>A toolbar view: its item indices, its items, and the toolbar itself.</summary>
    public interface IToolbarView
    {
        void SetGroupStarts(IEnumerable<int> indices);
        void AddItems(IEnumerable<object> items);
        object GetToolStrip();
    }
}
