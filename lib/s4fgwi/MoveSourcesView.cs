using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The window content that moves and turns the active sound sources (s4fgi.IMoveSourcesView): the move step (lcgn, edited:
    /// tebi) and the rotation step (lcgo in radians, shown in degrees; edited: tebl), a button per direction (tebc/tebd/tebe +X/+Y/+Z,
    /// tebf/tebg/tebh -X/-Y/-Z, tebj/tebk turn +/-) and Close (tebb). Setting a step from code raises nothing.
    /// </summary>
    public class MoveSourcesView : UserControl, s4fgi.IMoveSourcesView
    {
        private readonly NumericUpDown moveStep = new NumericUpDown { Name = "moveStep", DecimalPlaces = 2, Increment = 0.1m, Maximum = 100, Width = 80 };
        private readonly NumericUpDown rotationStep = new NumericUpDown { Name = "rotationStep", DecimalPlaces = 1, Maximum = 360, Width = 80 };
        private bool updating;

        public MoveSourcesView()
        {
            moveStep.ValueChanged += (sender, e) => Edited(tebi);
            rotationStep.ValueChanged += (sender, e) => Edited(tebl);
            // A refused entry leaves the box's text as typed (or empty): on leaving, the step that is kept is shown.
            foreach (var box in new[] { moveStep, rotationStep })
                box.Leave += (sender, e) => box.Text = box.Value.ToString("F" + box.DecimalPlaces);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.Add(Row(new Label { Text = "Step", AutoSize = true }, moveStep,
                Button("+X", () => tebc), Button("+Y", () => tebd), Button("+Z", () => tebe),
                Button("-X", () => tebf), Button("-Y", () => tebg), Button("-Z", () => tebh)));
            panel.Controls.Add(Row(new Label { Text = "Angle", AutoSize = true }, rotationStep, Button("Turn +", () => tebj), Button("Turn -", () => tebk)));
            panel.Controls.Add(Button("Close", () => tebb));
            Controls.Add(panel);
            Size = panel.PreferredSize;
        }

        public event Action tebb;

        public event Action tebi;

        public event Action tebl;

        public event Action tebc;

        public event Action tebd;

        public event Action tebe;

        public event Action tebf;

        public event Action tebg;

        public event Action tebh;

        public event Action tebj;

        public event Action tebk;

        public object esit()
        {
            return this;
        }

        public double lcgn
        {
            get => (double)moveStep.Value;
            set => Show(moveStep, value);
        }

        public double lcgo
        {
            get => (double)rotationStep.Value * Math.PI / 180;
            set => Show(rotationStep, value * 180 / Math.PI);
        }

        private void Show(NumericUpDown box, double value)
        {
            updating = true;
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
            updating = false;
        }

        private void Edited(Action handler)
        {
            if (!updating) handler?.Invoke();
        }

        /// <summary>The event is read at click time, so handlers added after the button was made are called.</summary>
        private static Button Button(string text, Func<Action> handler)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => handler()?.Invoke();
            return button;
        }

        private static FlowLayoutPanel Row(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }
    }
}
