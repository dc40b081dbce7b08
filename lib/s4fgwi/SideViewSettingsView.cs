using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The side view's colour legend (SetLegend hands the legend control) under a "Color legend" check box
    /// (LegendOpen; a click raises LegendToggled). The legend shows while it is open and the results are ready (ResultsReady).
    /// OptionsRequested asks for the side view's page of the options (its "Options..." link).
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
            legendOpen.Click += (sender, e) => { UpdateLegend(); LegendToggled?.Invoke(); };
            var options = new LinkLabel { Text = "Options...", Dock = DockStyle.Top, AutoSize = true };
            options.LinkClicked += (sender, e) => OptionsRequested?.Invoke();
            Controls.Add(legendOpen);
            Controls.Add(options);
        }

        public event Action OptionsRequested;

        public event Action LegendToggled;

        public void SetLegend(object value)
        {
            if (legend != null) Controls.Remove(legend);
            legend = (Control)value;
            legend.Dock = DockStyle.Fill;
            Controls.Add(legend);
            legend.BringToFront();
            UpdateLegend();
        }

        public object GetView()
        {
            return this;
        }

        public bool LegendOpen
        {
            get { return legendOpen.Checked; }
            set { legendOpen.Checked = value; UpdateLegend(); }
        }

        public bool ResultsReady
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
