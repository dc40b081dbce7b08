using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The side view's frame beside its colour legend (SetLegend the legend, SetFrame the frame); while no
    /// object is selected (SetEmpty) both are hidden and the empty view shows.
    /// </summary>
    public class WinFormsLegendUi : UserControl, s4fgi.LegendUi
    {
        private Control legend;
        private Control frame;

        public void SetLegend(object value)
        {
            legend = Show(legend, (Control)value, DockStyle.Right);
        }

        public void SetFrame(object value)
        {
            frame = Show(frame, (Control)value, DockStyle.Fill);
            // The filling control goes to the front of the z-order so it takes what the legend leaves.
            frame.BringToFront();
        }

        public void SetEmpty(object value)
        {
            bool empty = (bool)value;
            if (legend != null) legend.Visible = !empty;
            if (frame != null) frame.Visible = !empty;
        }

        private Control Show(Control old, Control view, DockStyle dock)
        {
            if (old != null) Controls.Remove(old);
            view.Dock = dock;
            Controls.Add(view);
            return view;
        }
    }
}
