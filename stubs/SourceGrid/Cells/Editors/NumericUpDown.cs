// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Editors.NumericUpDown, a number editor with a range and step; Control holds its settings.
using System;
using System.Windows.Forms;

namespace SourceGrid.Cells.Editors
{
    public class NumericUpDown : EditorBase
    {
        public NumericUpDown(Type valueType, decimal maximum, decimal minimum, decimal increment)
            : base(valueType)
        {
            Control = new System.Windows.Forms.NumericUpDown { Maximum = maximum, Minimum = minimum, Increment = increment };
        }

        public System.Windows.Forms.NumericUpDown Control { get; }

        /// <summary>A number outside the range is set to the nearest end, rounded to the control's decimal places.</summary>
        public override bool TryParse(string text, out object value)
        {
            if (!base.TryParse(text, out value))
            {
                return false;
            }
            decimal number = Math.Round(Math.Min(Control.Maximum, Math.Max(Control.Minimum, Convert.ToDecimal(value))), Control.DecimalPlaces);
            value = Convert.ChangeType(number, ValueType);
            return true;
        }

        internal override void Prepare(System.Windows.Forms.Control editingControl)
        {
            TextBox box = editingControl as TextBox;
            if (box != null)
            {
                box.TextAlign = Control.TextAlign;
            }
        }
    }
}
