using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The dialog content for exporting and removing system definitions (s4fgi.IManageSystemDefinitionsView): the search box (rxap) and the
    /// manufacturer filter (rxaq) above the result list (rxar), and the Export (ewxd), Remove (ewxc) and Close (ewxe)
    /// buttons. rxau/rxav enable and disable Export, rxas/rxat Remove; ublb is the whole.
    /// </summary>
    public class ManageSystemDefinitionsView : UserControl, s4fgi.IManageSystemDefinitionsView
    {
        private readonly Panel search = new Panel { Dock = DockStyle.Top, Height = 28 };
        private readonly Panel filter = new Panel { Dock = DockStyle.Left, Width = 200 };
        private readonly Panel results = new Panel { Dock = DockStyle.Fill };
        private readonly Button export;
        private readonly Button remove;

        public ManageSystemDefinitionsView()
        {
            Size = new System.Drawing.Size(700, 450);
            export = new Button { Text = "Export", AutoSize = true };
            export.Click += (sender, e) => ewxd?.Invoke();
            remove = new Button { Text = "Remove", AutoSize = true };
            remove.Click += (sender, e) => ewxc?.Invoke();
            var close = new Button { Text = "Close", AutoSize = true };
            close.Click += (sender, e) => ewxe?.Invoke();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { close, remove, export });
            Controls.Add(results);
            Controls.Add(filter);
            Controls.Add(search);
            Controls.Add(buttons);
        }

        public event Action ewxd;

        public event Action ewxc;

        public event Action ewxe;

        public object ublb => this;

        public void rxap(object value)
        {
            Host(search, value);
        }

        public void rxaq(object value)
        {
            Host(filter, value);
        }

        public void rxar(object value)
        {
            Host(results, value);
        }

        public void rxas()
        {
            remove.Enabled = true;
        }

        public void rxat()
        {
            remove.Enabled = false;
        }

        public void rxau()
        {
            export.Enabled = true;
        }

        public void rxav()
        {
            export.Enabled = false;
        }

        private static void Host(Panel panel, object view)
        {
            Control control = (Control)view;
            control.Dock = DockStyle.Fill;
            panel.Controls.Clear();
            panel.Controls.Add(control);
        }
    }
}
