using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The sub-array editor (s4fgi.ISubArrayEditorView): its title (SetTitle), label (Label), whether it is centred (SetupType), position
    /// (Position), horizontal angle (HorizontalAngle), box count (BoxCount), coverage angle (CoverageAngle), spacing (Spacing), total width (TotalWidth),
    /// stack (Stack), the frequency limit of the spacing (SetFrequencyLimit), the input configuration editor (SetConfigurationEditor) and the table
    /// of elements (SetElements, shown in expert mode: SetExpertMode). Lengths are held in metres and shown in the current unit
    /// system; RefreshLengths shows them again after the unit changed. A user edit raises PropertyEdited with the property's name;
    /// setting a value from code raises nothing.
    /// </summary>
    public class SubArrayEditorView : UserControl, s4fgi.ISubArrayEditorView
    {
        private readonly Label title = new Label { AutoSize = true };
        private readonly TextBox label = new TextBox { Width = 160 };
        private readonly CheckBox centered = new CheckBox { Text = "Centered", AutoSize = true };
        private readonly NumericUpDown x = Box(2);
        private readonly NumericUpDown y = Box(2);
        private readonly NumericUpDown z = Box(2);
        private readonly NumericUpDown horizontalAngle = Box(1);
        private readonly NumericUpDown boxCount = Box(0);
        private readonly NumericUpDown coverageAngle = Box(1);
        private readonly NumericUpDown spacing = Box(3);
        private readonly NumericUpDown totalWidth = Box(3);
        private readonly NumericUpDown stack = Box(0);
        private readonly Label frequencyLimit = new Label { AutoSize = true };
        private readonly Panel configurations = new Panel { Width = 300, Height = 30 };
        private readonly DataGridView elements = new DataGridView { Width = 400, Height = 160, ReadOnly = true, AllowUserToAddRows = false };
        private readonly List<Label> lengthUnits = new List<Label>();
        private S4.Core.Point3D position;
        private double spacingValue;
        private double totalWidthValue;
        private bool updating;

        public SubArrayEditorView()
        {
            label.Validated += (sender, e) => Edited("Label");
            centered.CheckedChanged += (sender, e) => Edited("SetupType");
            EventHandler positionEdited = (sender, e) =>
            {
                if (updating) return;
                position = new S4.Core.Point3D(Metres(x), Metres(y), Metres(z));
                Edited("Position");
            };
            x.ValueChanged += positionEdited;
            y.ValueChanged += positionEdited;
            z.ValueChanged += positionEdited;
            horizontalAngle.ValueChanged += (sender, e) => Edited("HorAngle");
            boxCount.ValueChanged += (sender, e) => Edited("BoxCount");
            coverageAngle.ValueChanged += (sender, e) => Edited("CoverageAngle");
            spacing.ValueChanged += (sender, e) =>
            {
                if (updating) return;
                spacingValue = Metres(spacing);
                Edited("Spacing");
            };
            totalWidth.ValueChanged += (sender, e) =>
            {
                if (updating) return;
                totalWidthValue = Metres(totalWidth);
                Edited("TotalWidth");
            };
            stack.ValueChanged += (sender, e) => Edited("Stack");
            var rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            rows.Controls.Add(title);
            rows.Controls.Add(Row("Label", label, centered));
            rows.Controls.Add(Row("Position", x, y, z, LengthUnit()));
            rows.Controls.Add(Row("Horizontal angle", horizontalAngle));
            rows.Controls.Add(Row("Boxes", boxCount, new Label { Text = "Stack", AutoSize = true }, stack));
            rows.Controls.Add(Row("Coverage angle", coverageAngle));
            rows.Controls.Add(Row("Spacing", spacing, LengthUnit(), frequencyLimit));
            rows.Controls.Add(Row("Total width", totalWidth, LengthUnit()));
            rows.Controls.Add(configurations);
            rows.Controls.Add(elements);
            Controls.Add(rows);
        }

        public event Action<string> PropertyEdited;

        /// <summary>The input configuration editor, shown where the sub-array has configurations to choose from.</summary>
        public void SetConfigurationEditor(object value)
        {
            Control editor = (Control)value;
            editor.Dock = DockStyle.Fill;
            configurations.Controls.Clear();
            configurations.Controls.Add(editor);
        }

        /// <summary>Shows the lengths and their unit again in the current unit system.</summary>
        public void RefreshLengths()
        {
            Show(() =>
            {
                Set(x, Persistence2.Units.ToImperialLength(position.X));
                Set(y, Persistence2.Units.ToImperialLength(position.Y));
                Set(z, Persistence2.Units.ToImperialLength(position.Z));
                Set(spacing, Persistence2.Units.ToImperialLength(spacingValue));
                Set(totalWidth, Persistence2.Units.ToImperialLength(totalWidthValue));
            });
            foreach (Label unit in lengthUnits)
            {
                unit.Text = Persistence2.Units.LengthSuffix;
            }
        }

        /// <summary>Whether expert mode is on: the element table is shown only then.</summary>
        public void SetExpertMode(object value)
        {
            elements.Visible = (bool)value;
        }

        public void SetTitle(object value)
        {
            title.Text = Convert.ToString(value);
        }

        /// <summary>The approximate frequency limit in Hz that the spacing allows.</summary>
        public void SetFrequencyLimit(object value)
        {
            frequencyLimit.Text = string.Format("~{0:0} Hz", value);
        }

        /// <summary>The elements, one row each.</summary>
        public void SetElements(object value)
        {
            elements.DataSource = ((IEnumerable<s4fgi.PointBase>)value).ToList();
        }

        public string Label
        {
            get => label.Text;
            set => Show(() => label.Text = value);
        }

        public s4fgi.SetupType SetupType
        {
            get => centered.Checked ? s4fgi.SetupType.jxpd : s4fgi.SetupType.jxpe;
            set => Show(() => centered.Checked = value == s4fgi.SetupType.jxpd);
        }

        public S4.Core.Point3D Position
        {
            get => position;
            set
            {
                position = value;
                RefreshLengths();
            }
        }

        public double HorizontalAngle
        {
            get => (double)horizontalAngle.Value;
            set => Show(() => Set(horizontalAngle, value));
        }

        public int BoxCount
        {
            get => (int)boxCount.Value;
            set => Show(() => Set(boxCount, value));
        }

        public double CoverageAngle
        {
            get => (double)coverageAngle.Value;
            set => Show(() => Set(coverageAngle, value));
        }

        public double Spacing
        {
            get => spacingValue;
            set
            {
                spacingValue = value;
                RefreshLengths();
            }
        }

        public double TotalWidth
        {
            get => totalWidthValue;
            set
            {
                totalWidthValue = value;
                RefreshLengths();
            }
        }

        public int Stack
        {
            get => (int)stack.Value;
            set => Show(() => Set(stack, value));
        }

        private void Edited(string propertyName)
        {
            if (!updating) PropertyEdited?.Invoke(propertyName);
        }

        private void Show(Action action)
        {
            updating = true;
            action();
            updating = false;
        }

        private static double Metres(NumericUpDown box)
        {
            return Persistence2.Units.ToMetricLength((double)box.Value);
        }

        private static void Set(NumericUpDown box, double value)
        {
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }

        private static NumericUpDown Box(int decimals)
        {
            return new NumericUpDown { DecimalPlaces = decimals, Minimum = -100000, Maximum = 100000, Width = 80 };
        }

        private Label LengthUnit()
        {
            var unit = new Label { AutoSize = true, Text = Persistence2.Units.LengthSuffix };
            lengthUnits.Add(unit);
            return unit;
        }

        private static FlowLayoutPanel Row(string name, params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.Add(new Label { Text = name, Width = 110 });
            row.Controls.AddRange(controls);
            return row;
        }
    }
}
