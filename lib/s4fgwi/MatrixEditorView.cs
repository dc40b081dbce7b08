using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The input/output matrix editor: the last input row's index (LastRow, edited by the user: LastRowEdited),
    /// the output column labels (ColumnLabels), a reset (ResetRequested) and the chart the matrix is drawn on (Chart).
    /// </summary>
    public class MatrixEditorView : UserControl, s4fgi.IMatrixEditorView
    {
        private readonly NumericUpDown rowBox;
        private readonly Label columnLabel;
        private IEnumerable<string> columns = Enumerable.Empty<string>();
        private bool updating;

        public MatrixEditorView(s4dtg.IGridVisualizerFactory chart)
        {
            Chart = chart;
            Control chartControl = (Control)chart.GetViewModel();
            chartControl.Dock = DockStyle.Fill;
            rowBox = new NumericUpDown { Minimum = 0, Maximum = 1000, Left = 0, Top = 0, Width = 70 };
            rowBox.ValueChanged += (sender, e) =>
            {
                if (!updating) LastRowEdited?.Invoke((int)rowBox.Value);
            };
            Button resetButton = new Button { Text = "Reset", Left = 80, Top = 0, AutoSize = true };
            resetButton.Click += (sender, e) => ResetRequested?.Invoke();
            columnLabel = new Label { Left = 170, Top = 4, AutoSize = true };
            Panel bar = new Panel { Dock = DockStyle.Top, Height = rowBox.Height + 4 };
            bar.Controls.Add(rowBox);
            bar.Controls.Add(resetButton);
            bar.Controls.Add(columnLabel);
            Controls.Add(chartControl);
            Controls.Add(bar);
        }

        public event Action<int> LastRowEdited;

        public event Action ResetRequested;

        public s4dtg.IGridVisualizerFactory Chart { get; }

        public IEnumerable<string> ColumnLabels
        {
            get => columns;
            set
            {
                columns = value.ToList();
                columnLabel.Text = string.Join(" ", columns);
            }
        }

        /// <summary>
        /// Setting the value from code raises no LastRowEdited.
        /// </summary>
        public int LastRow
        {
            get => (int)rowBox.Value;
            set
            {
                updating = true;
                rowBox.Value = Math.Max(rowBox.Minimum, Math.Min(rowBox.Maximum, value));
                updating = false;
            }
        }

        public object GetView()
        {
            return this;
        }
    }
}
