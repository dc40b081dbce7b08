using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The toolbar toggle that holds the selection (tvre is its checked state); a click raises hsru,
    /// setting tvre from code only moves the button.
    /// </summary>
    public class SelectionLockView : s4fgi.SelectionView
    {
        private readonly ToolStripButton button;

        public SelectionLockView()
        {
            button = new ToolStripButton("Lock selection") { CheckOnClick = true };
            button.Click += (sender, e) => hsru?.Invoke();
        }

        public event Action hsru;

        public bool tvre
        {
            get { return button.Checked; }
            set { button.Checked = value; }
        }

        public IEnumerable<object> sdoc()
        {
            return new object[] { button };
        }
    }
}
