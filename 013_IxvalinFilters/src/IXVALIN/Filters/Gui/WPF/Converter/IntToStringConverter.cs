/*
 * Formats an integer for one-way WPF binding and prefixes positive values with a plus sign.
 */
namespace IXVALIN.Filters.Gui.WPF.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    public class IntToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int va;
            // The value must be a boxed int, and the cast throws for null or any other type. For
            // example, 5 gives "+5", 0 gives "0", and -3 gives "-3" because ToString already
            // writes the minus sign.
            if (((int)value) > 0)
            {
                va = ((int)value);
                return @"+" + va;
            }
            else
            {
                va = ((int)value);
                return va.ToString();
            }
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source value unchanged, so edits in the
            // target never flow back.
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
