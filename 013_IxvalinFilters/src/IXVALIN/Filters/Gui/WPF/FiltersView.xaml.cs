/*
 * Code-behind for the panel view; the constructor only loads the XAML-defined controls.
 */
using System.Windows.Controls;

namespace IXVALIN.Filters.Gui.WPF
{
    public partial class FiltersView : UserControl
    {
        public FiltersView()
        {
            InitializeComponent();
        }
    }
}
