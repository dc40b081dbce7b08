// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Editors.EditorBase, which reads typed text into the cell's value type.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SourceGrid.Cells.Editors
{
    public class EditorBase
    {
        public EditorBase(Type valueType)
        {
            ValueType = valueType;
            TypeConverter = TypeDescriptor.GetConverter(valueType);
        }

        public Type ValueType { get; }

        public TypeConverter TypeConverter { get; set; }

        /// <summary>Whether typed text is read through the TypeConverter.</summary>
        public bool AllowStringConversion { get; set; } = true;

        /// <summary>Reads text into the value type; false when it cannot be read.</summary>
        public virtual bool TryParse(string text, out object value)
        {
            value = null;
            try
            {
                value = AllowStringConversion && TypeConverter != null && TypeConverter.CanConvertFrom(typeof(string))
                    ? TypeConverter.ConvertFromString(null, CultureInfo.CurrentCulture, text)
                    : Convert.ChangeType(text, ValueType, CultureInfo.CurrentCulture);
                return value != null && ValueType.IsInstanceOfType(value);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is NotSupportedException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Sets up the grid's editing control before the edit.</summary>
        internal virtual void Prepare(Control editingControl)
        {
        }
    }
}
