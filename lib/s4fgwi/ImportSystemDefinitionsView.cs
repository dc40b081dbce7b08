using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms list of the system definitions a project brings (thumbnail, name, vendor,
    /// description), with Import for the chosen row (ImportRequested with its name; the row then leaves the list),
    /// Import all (ImportAllRequested) and Close (CloseRequested). Rows whose licence or compatibility flag is unset can't be
    /// imported; DisableImport disables both import buttons once nothing importable is left. ViewHost is the control.
    /// </summary>
    public class ImportSystemDefinitionsView : UserControl, s4fgi.IImportSystemDefinitionsView
    {
        private readonly ListView list;
        private readonly Button import;
        private readonly Button importAll;

        public ImportSystemDefinitionsView(IEnumerable<s4fgi.SystemDefinitionRow> items)
        {
            Size = new Size(560, 320);
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            list.SmallImageList = new ImageList { ImageSize = new Size(32, 32) };
            list.Columns.Add("Name", 160);
            list.Columns.Add("Vendor", 120);
            list.Columns.Add("Description", 260);
            foreach (var item in items)
            {
                var row = new ListViewItem(new[] { item.BundleName, item.Vendor, item.Description }) { Tag = item };
                var thumbnail = item.Thumbnail as Image;
                if (thumbnail != null)
                {
                    list.SmallImageList.Images.Add(thumbnail);
                    row.ImageIndex = list.SmallImageList.Images.Count - 1;
                }
                if (!IsImportable(item))
                {
                    row.ForeColor = SystemColors.GrayText;
                }
                list.Items.Add(row);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            var close = new Button { Text = "Close", AutoSize = true };
            importAll = new Button { Text = "Import all", AutoSize = true };
            import = new Button { Text = "Import", AutoSize = true, Enabled = false };
            close.Click += (sender, e) => CloseRequested?.Invoke();
            importAll.Click += (sender, e) => ImportAllRequested?.Invoke();
            import.Click += (sender, e) => ImportSelected();
            list.SelectedIndexChanged += (sender, e) => import.Enabled = importAll.Enabled && Selected() != null && IsImportable((s4fgi.SystemDefinitionRow)Selected().Tag);
            buttons.Controls.AddRange(new Control[] { close, importAll, import });
            Controls.Add(list);
            Controls.Add(buttons);
        }

        public event Action<string> ImportRequested;

        public event Action ImportAllRequested;

        public event Action CloseRequested;

        public object ViewHost
        {
            get { return this; }
        }

        public void DisableImport()
        {
            import.Enabled = false;
            importAll.Enabled = false;
        }

        private ListViewItem Selected()
        {
            return list.SelectedItems.Count == 1 ? list.SelectedItems[0] : null;
        }

        private void ImportSelected()
        {
            var row = Selected();
            if (row == null)
            {
                return;
            }
            ImportRequested?.Invoke(((s4fgi.SystemDefinitionRow)row.Tag).BundleName);
            list.Items.Remove(row);
        }

        private static bool IsImportable(s4fgi.SystemDefinitionRow item)
        {
            return item.IsBundleCompatible && item.HasFocusCompatibilityV3;
        }
    }
}
