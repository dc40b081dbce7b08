using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The toolbar button that edits the layout image of the selected object (the dialog that the GUI factory makes
    /// for s4fgi.MappingCalculationUi): a click raises ButtonClicked; ShowButton shows it, HideButton hides it.
    /// </summary>
    public class ResultsView : s4fgi.IResultsView
    {
        private readonly ToolStripButton button;

        public ResultsView()
        {
            button = new ToolStripButton("Layout image...");
            button.Click += (sender, e) => ButtonClicked?.Invoke();
        }

        public event Action ButtonClicked;

        public IEnumerable<object> GetToolbarItems()
        {
            return new object[] { button };
        }

        public void ShowButton()
        {
            button.Visible = true;
        }

        public void HideButton()
        {
            button.Visible = false;
        }
    }
}
