using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// A view's toolbar (s4fgi.IToolbarView): SetGroupStarts marks the item positions that start a new group (a separator goes
    /// before each), AddItems adds the items (ToolStripItems), GetToolStrip is the toolbar itself.
    /// </summary>
    public class ToolbarView : ToolStrip, s4fgi.IToolbarView
    {
        private readonly HashSet<int> groupStarts = new HashSet<int>();

        public void SetGroupStarts(IEnumerable<int> indices)
        {
            groupStarts.UnionWith(indices);
        }

        public void AddItems(IEnumerable<object> items)
        {
            int index = 0;
            foreach (ToolStripItem item in items.Cast<ToolStripItem>())
            {
                if (groupStarts.Contains(index) && Items.Count > 0)
                {
                    Items.Add(new ToolStripSeparator());
                }
                Items.Add(item);
                index++;
            }
        }

        public object GetToolStrip()
        {
            return this;
        }
    }
}
