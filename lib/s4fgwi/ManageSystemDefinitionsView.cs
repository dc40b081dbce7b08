using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The dialog content for exporting and removing system definitions (s4fgi.IManageSystemDefinitionsView): the search box (SetSearchBox) and the
    /// manufacturer filter (SetManufacturerFilter) above the result list (SetResults), and the Export (ExportRequested), Remove (RemoveRequested) and Close (CloseRequested)
    /// buttons. EnableExport/DisableExport enable and disable Export, EnableRemove/DisableRemove Remove; ViewHost is the whole.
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
            export.Click += (sender, e) => ExportRequested?.Invoke();
            remove = new Button { Text = "Remove", AutoSize = true };
            remove.Click += (sender, e) => RemoveRequested?.Invoke();
            var close = new Button { Text = "Close", AutoSize = true };
            close.Click += (sender, e) => CloseRequested?.Invoke();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { close, remove, export });
            Controls.Add(results);
            Controls.Add(filter);
            Controls.Add(search);
            Controls.Add(buttons);
        }

        public event Action ExportRequested;

        public event Action RemoveRequested;

        public event Action CloseRequested;

        public object ViewHost => this;

        public void SetSearchBox(object value)
        {
            Host(search, value);
        }

        public void SetManufacturerFilter(object value)
        {
            Host(filter, value);
        }

        public void SetResults(object value)
        {
            Host(results, value);
        }

        public void EnableRemove()
        {
            remove.Enabled = true;
        }

        public void DisableRemove()
        {
            remove.Enabled = false;
        }

        public void EnableExport()
        {
            export.Enabled = true;
        }

        public void DisableExport()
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
