/*
 * Turns a ListBoxItem into its one-based position within the ListBox that generated it, and
 * returns that position as a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVALIN.Filters.Gui.WPF.Converter
{
    public partial class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws if the bound value is not a ListBoxItem.
            ListBoxItem item = (ListBoxItem)value;

            ListBox itemsControl = ItemsControl.ItemsControlFromItemContainer(item) as ListBox;

            // Get the index
            int index = itemsControl.ItemContainerGenerator.IndexFromContainer(item) + 1;

            // The container's zero-based index was shifted by one, so a first item yields "1".
            return index.ToString();
        }
    }
}
