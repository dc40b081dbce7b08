using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms editor of a filter bank's gain (GainDb, dB), delay (Delay) and inverted polarity
    /// (InvertedPolarity), with a mark that is lit while the bank is active (ShowActive) and dimmed while not (ShowInactive).
    /// Shown values raise no edit; a value typed in a box is handed on (GainEdited gain, DelayEdited delay) when the
    /// box is left or Enter is pressed, a click on the check box raises PolarityClicked.
    /// </summary>
    public class GainDelayPolarityEditorView : UserControl, s4fgi.IGainDelayPolarityEditorView
    {
        private readonly Label active;
        private readonly TextBox gainBox;
        private readonly TextBox delayBox;
        private readonly CheckBox polarityBox;
        private double gain;
        private double delay;

        public GainDelayPolarityEditorView()
        {
            AutoSize = true;
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            active = new Label { Text = "Active", AutoSize = true, Enabled = false };
            gainBox = new TextBox();
            delayBox = new TextBox();
            polarityBox = new CheckBox { Text = "Invert polarity", AutoSize = true };
            Commit(gainBox, value => { gain = value; GainEdited?.Invoke(); });
            Commit(delayBox, value => { delay = value; DelayEdited?.Invoke(); });
            polarityBox.Click += (sender, e) => PolarityClicked?.Invoke();
            table.Controls.Add(active);
            table.SetColumnSpan(active, 2);
            table.Controls.Add(new Label { Text = "Gain [dB]", AutoSize = true });
            table.Controls.Add(gainBox);
            table.Controls.Add(new Label { Text = "Delay", AutoSize = true });
            table.Controls.Add(delayBox);
            table.Controls.Add(polarityBox);
            table.SetColumnSpan(polarityBox, 2);
            Controls.Add(table);
        }

        public event Action GainEdited;

        public event Action DelayEdited;

        public event Action PolarityClicked;

        public double GainDb
        {
            get { return gain; }
            set { gain = value; gainBox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public double Delay
        {
            get { return delay; }
            set { delay = value; delayBox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public bool InvertedPolarity
        {
            get { return polarityBox.Checked; }
            set { polarityBox.Checked = value; }
        }

        public void ShowActive()
        {
            active.Enabled = true;
            active.ForeColor = Color.Green;
        }

        public void ShowInactive()
        {
            active.Enabled = false;
            active.ForeColor = ForeColor;
        }

        /// <summary>A number typed that differs from the shown one goes to edited; anything else shows the value again.</summary>
        private void Commit(TextBox box, Action<double> edited)
        {
            Action commit = () =>
            {
                double shown = box == gainBox ? gain : delay;
                double value;
                if (double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value != shown)
                {
                    edited(value);
                }
                else
                {
                    box.Text = shown.ToString(CultureInfo.CurrentCulture);
                }
            };
            box.Leave += (sender, e) => commit();
            box.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) commit(); };
        }
    }
}
