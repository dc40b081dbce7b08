using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The window content that moves and turns the active sound sources (s4fgi.IMoveSourcesView): the move step (MoveStep, edited:
    /// MoveStepEdited) and the rotation step (RotationStep in radians, shown in degrees; edited: RotationStepEdited), a button per direction (MoveXPositiveRequested/MoveYPositiveRequested/MoveZPositiveRequested +X/+Y/+Z,
    /// MoveXNegativeRequested/MoveYNegativeRequested/MoveZNegativeRequested -X/-Y/-Z, RotatePositiveRequested/RotateNegativeRequested turn +/-) and Close (CloseRequested). Setting a step from code raises nothing.
    /// </summary>
    public class MoveSourcesView : UserControl, s4fgi.IMoveSourcesView
    {
        private readonly NumericUpDown moveStep = new NumericUpDown { Name = "moveStep", DecimalPlaces = 2, Increment = 0.1m, Maximum = 100, Width = 80 };
        private readonly NumericUpDown rotationStep = new NumericUpDown { Name = "rotationStep", DecimalPlaces = 1, Maximum = 360, Width = 80 };
        private bool updating;

        public MoveSourcesView()
        {
            moveStep.ValueChanged += (sender, e) => Edited(MoveStepEdited);
            rotationStep.ValueChanged += (sender, e) => Edited(RotationStepEdited);
            // A refused entry leaves the box's text as typed (or empty): on leaving, the step that is kept is shown.
            foreach (var box in new[] { moveStep, rotationStep })
                box.Leave += (sender, e) => box.Text = box.Value.ToString("F" + box.DecimalPlaces);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.Add(Row(new Label { Text = "Step", AutoSize = true }, moveStep,
                Button("+X", () => MoveXPositiveRequested), Button("+Y", () => MoveYPositiveRequested), Button("+Z", () => MoveZPositiveRequested),
                Button("-X", () => MoveXNegativeRequested), Button("-Y", () => MoveYNegativeRequested), Button("-Z", () => MoveZNegativeRequested)));
            panel.Controls.Add(Row(new Label { Text = "Angle", AutoSize = true }, rotationStep, Button("Turn +", () => RotatePositiveRequested), Button("Turn -", () => RotateNegativeRequested)));
            panel.Controls.Add(Button("Close", () => CloseRequested));
            Controls.Add(panel);
            Size = panel.PreferredSize;
        }

        public event Action CloseRequested;

        public event Action MoveStepEdited;

        public event Action RotationStepEdited;

        public event Action MoveXPositiveRequested;

        public event Action MoveYPositiveRequested;

        public event Action MoveZPositiveRequested;

        public event Action MoveXNegativeRequested;

        public event Action MoveYNegativeRequested;

        public event Action MoveZNegativeRequested;

        public event Action RotatePositiveRequested;

        public event Action RotateNegativeRequested;

        public object GetView()
        {
            return this;
        }

        public double MoveStep
        {
            get => (double)moveStep.Value;
            set => Show(moveStep, value);
        }

        public double RotationStep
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
