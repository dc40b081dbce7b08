using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// A chart with its two toolbars above it and its progress bar below: SetChart the chart view,
    /// SetPrimaryToolbar and SetSecondaryToolbar the primary and secondary toolbar, SetProgressView the progress view; GetView is the whole.
    /// </summary>
    public class WinFormsChartGui : UserControl, s4fgi.ChartGui
    {
        private Control chart;
        private Control primaryToolbar;
        private Control secondaryToolbar;
        private Control progress;

        public void SetChart(object value)
        {
            chart = Replace(chart, value, DockStyle.Fill);
            Arrange();
        }

        public void SetPrimaryToolbar(object value)
        {
            primaryToolbar = Replace(primaryToolbar, value, DockStyle.Top);
            Arrange();
        }

        public void SetSecondaryToolbar(object value)
        {
            secondaryToolbar = Replace(secondaryToolbar, value, DockStyle.Top);
            Arrange();
        }

        public void SetProgressView(object value)
        {
            progress = Replace(progress, value, DockStyle.Bottom);
            Arrange();
        }

        public object GetView()
        {
            return this;
        }

        private Control Replace(Control old, object view, DockStyle dock)
        {
            if (old != null) Controls.Remove(old);
            Control control = (Control)view;
            control.Dock = dock;
            Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Docking runs from the back of the z-order: the primary toolbar takes the top edge first,
        /// the secondary one the next strip, and the chart fills what is left.
        /// </summary>
        private void Arrange()
        {
            foreach (Control control in new[] { progress, secondaryToolbar, primaryToolbar })
            {
                control?.SendToBack();
            }
            chart?.BringToFront();
        }
    }
}
