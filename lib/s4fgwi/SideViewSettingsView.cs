using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The side view's colour legend (vnfm hands the legend control) under a "Color legend" check box
    /// (ddct; a click raises odfj). The legend shows while it is open and the results are ready (ddcu).
    /// odfk asks for the side view's page of the options (its "Options..." link).
    /// </summary>
    public class SideViewSettingsView : UserControl, s4fgi.ISideViewSettingsView
    {
        private readonly CheckBox legendOpen;
        private Control legend;
        private bool ready;

        public SideViewSettingsView()
        {
            Width = 120;
            legendOpen = new CheckBox { Text = "Color legend", Dock = DockStyle.Top, AutoSize = true };
            legendOpen.Click += (sender, e) => { UpdateLegend(); odfj?.Invoke(); };
            var options = new LinkLabel { Text = "Options...", Dock = DockStyle.Top, AutoSize = true };
            options.LinkClicked += (sender, e) => odfk?.Invoke();
            Controls.Add(legendOpen);
            Controls.Add(options);
        }

        public event Action odfk;

        public event Action odfj;

        public void vnfm(object value)
        {
            if (legend != null) Controls.Remove(legend);
            legend = (Control)value;
            legend.Dock = DockStyle.Fill;
            Controls.Add(legend);
            legend.BringToFront();
            UpdateLegend();
        }

        public object vnfl()
        {
            return this;
        }

        public bool ddct
        {
            get { return legendOpen.Checked; }
            set { legendOpen.Checked = value; UpdateLegend(); }
        }

        public bool ddcu
        {
            get { return ready; }
            set { ready = value; UpdateLegend(); }
        }

        private void UpdateLegend()
        {
            if (legend != null) legend.Visible = legendOpen.Checked && ready;
        }
    }
}
