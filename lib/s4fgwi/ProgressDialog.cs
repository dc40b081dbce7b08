using System;
using System.Drawing;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms progress dialog (s4fgi.IProgressView): a modal window with a bar that counts
    /// completed steps up to the total. The count may be set from any thread.
    /// </summary>
    public class ProgressDialog : Form, s4fgi.IProgressView
    {
        private readonly ProgressBar bar;

        public ProgressDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 44);
            bar = new ProgressBar { Left = 12, Top = 12, Width = 336, Height = 20 };
            Controls.Add(bar);
        }

        /// <summary>The total number of steps.</summary>
        public int TotalCount
        {
            get { return bar.Maximum; }
            set { RunOnUi(() => bar.Maximum = value); }
        }

        /// <summary>The number of completed steps; values past the total show a full bar.</summary>
        public int CompletedCount
        {
            get { return bar.Value; }
            set { RunOnUi(() => bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value))); }
        }

        /// <summary>Shows the dialog modally until CloseProgress closes it.</summary>
        public void ShowProgress()
        {
            ShowDialog();
        }

        public void CloseProgress()
        {
            RunOnUi(Close);
        }

        private void RunOnUi(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
                return;
            }
            action();
        }
    }
}
