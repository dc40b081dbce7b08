/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent, which loads
 * the layout declared in the matching XAML, adding no behavior of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXVALIN.Filters.Gui.Interfaces;
using System.Runtime.CompilerServices;
using System.Collections;

namespace IXVALIN.Filters.Gui.WPF
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView 
        : System.Windows.Controls.UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }



    }
}
