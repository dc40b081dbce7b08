using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The toolbar toggle that holds the selection (Locked is its checked state); a click raises Toggled,
    /// setting Locked from code only moves the button.
    /// </summary>
    public class SelectionLockView : s4fgi.SelectionView
    {
        private readonly ToolStripButton button;

        public SelectionLockView()
        {
            button = new ToolStripButton("Lock selection") { CheckOnClick = true };
            button.Click += (sender, e) => Toggled?.Invoke();
        }

        public event Action Toggled;

        public bool Locked
        {
            get { return button.Checked; }
            set { button.Checked = value; }
        }

        public IEnumerable<object> GetItems()
        {
            return new object[] { button };
        }
    }
}
