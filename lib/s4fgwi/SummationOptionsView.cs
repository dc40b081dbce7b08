using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The options page's sound pressure summation: whether complex summation is on (SetComplexSummation) and up to which limit
    /// frequency (SetFrequencies the frequencies offered, SetLimitFrequency the chosen one). The user's changes raise ComplexSummationChanged and LimitFrequencyChanged.
    /// </summary>
    public class SummationOptionsView : UserControl, s4fgi.SummationView
    {
        private readonly CheckBox enabledBox;
        private readonly ComboBox frequencyBox;

        public SummationOptionsView()
        {
            enabledBox = new CheckBox { Text = "Complex summation up to", AutoSize = true, Left = 0, Top = 3 };
            frequencyBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 170, Top = 0, Width = 90 };
            enabledBox.CheckedChanged += (sender, e) =>
            {
                frequencyBox.Enabled = enabledBox.Checked;
                ComplexSummationChanged?.Invoke(enabledBox.Checked);
            };
            frequencyBox.SelectedIndexChanged += (sender, e) =>
            {
                if (frequencyBox.SelectedItem != null) LimitFrequencyChanged?.Invoke((double)frequencyBox.SelectedItem);
            };
            Controls.Add(enabledBox);
            Controls.Add(frequencyBox);
            Height = frequencyBox.Height + 2;
            Dock = DockStyle.Top;
        }

        public event Action<double> LimitFrequencyChanged;

        public event Action<bool> ComplexSummationChanged;

        public void SetComplexSummation(object value)
        {
            enabledBox.Checked = (bool)value;
            frequencyBox.Enabled = enabledBox.Checked;
        }

        public void SetFrequencies(object value)
        {
            frequencyBox.Items.Clear();
            frequencyBox.Items.AddRange(((IEnumerable<double>)value).Cast<object>().ToArray());
        }

        /// <summary>
        /// Selects the offered frequency nearest to the given one.
        /// </summary>
        public void SetLimitFrequency(object value)
        {
            double frequency = Convert.ToDouble(value);
            if (frequencyBox.Items.Count == 0) return;
            frequencyBox.SelectedItem = frequencyBox.Items.Cast<double>().OrderBy(item => Math.Abs(item - frequency)).First();
        }
    }
}
