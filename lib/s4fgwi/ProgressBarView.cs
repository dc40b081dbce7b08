using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The progress bar below a view (s4fgi.IProgressBarView): the overall progress (the slowest of the running jobs) and the
    /// furthest one, each with its estimated remaining time. HideProgress hides it, ShowProgress shows it, UpdateProgress updates it; the
    /// values may come from any thread.
    /// </summary>
    public class ProgressBarView : UserControl, s4fgi.IProgressBarView
    {
        private readonly ProgressBar overall;
        private readonly ProgressBar current;
        private readonly Label remaining;

        public ProgressBarView()
        {
            Height = 22;
            remaining = new Label { Dock = DockStyle.Right, Width = 220, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            current = new ProgressBar { Dock = DockStyle.Right, Width = 120 };
            overall = new ProgressBar { Dock = DockStyle.Fill };
            Controls.Add(overall);
            Controls.Add(current);
            Controls.Add(remaining);
        }

        public void HideProgress()
        {
            RunOnUi(() => Visible = false);
        }

        public void ShowProgress()
        {
            RunOnUi(() => Visible = true);
        }

        /// <summary>The overall and the furthest percentage, then the remaining time of each.</summary>
        public void UpdateProgress(object value0, object value1, object value2, object value3)
        {
            int overallPercent = ToPercent(value0);
            int currentPercent = ToPercent(value1);
            TimeSpan overallLeft = (TimeSpan)value2;
            TimeSpan currentLeft = (TimeSpan)value3;
            RunOnUi(() =>
            {
                overall.Value = overallPercent;
                current.Value = currentPercent;
                remaining.Text = string.Format("{0}% ({1:hh\\:mm\\:ss}), {2}% ({3:hh\\:mm\\:ss})", overallPercent, overallLeft, currentPercent, currentLeft);
            });
        }

        private static int ToPercent(object value)
        {
            return (int)Math.Max(0, Math.Min(100, Math.Round(Convert.ToDouble(value))));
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
