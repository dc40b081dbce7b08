using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The normalise box of the FIR generation settings dialog (s4fgi.ChartModel, which the GUI factory hands out):
    /// Value is whether it is checked, ValueChanged is raised when that changes.
    /// </summary>
    public class FirNormalizeView : CheckBox, s4fgi.ChartModel
    {
        public FirNormalizeView()
        {
            Text = "Normalize";
            AutoSize = true;
            CheckedChanged += (sender, e) => ValueChanged?.Invoke();
        }

        public event Action ValueChanged;

        public bool Value
        {
            get { return Checked; }
            set { Checked = value; }
        }
    }
}
