using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The filter sets of a sound source (s4fgi.IFilterSetsView): the list of sets (id, name) with the selected one, the mode
    /// (bypass, inactive, active filter set) and buttons for a new optimization, removing a set, exporting the current
    /// filters and exporting a set (enabled by FilterExportEnabled). Choosing a set or a mode raises its event; setting
    /// them from code raises nothing.
    /// </summary>
    public class FilterSetsView : UserControl, s4fgi.IFilterSetsView
    {
        private static readonly s4fgi.FilterSetSelectionMode[] modes = { s4fgi.FilterSetSelectionMode.reep, s4fgi.FilterSetSelectionMode.repi, s4fgi.FilterSetSelectionMode.repk };
        private readonly ListBox sets = new ListBox { Name = "sets", Dock = DockStyle.Fill, DisplayMember = "Item2" };
        private readonly ComboBox mode = new ComboBox { Name = "mode", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button exportSet;
        private IList<Tuple<ulong, string>> filterSets = new List<Tuple<ulong, string>>();
        private bool updating;

        public FilterSetsView()
        {
            mode.Items.AddRange(new object[] { "Bypass", "Inactive", "Active filter set" });
            sets.SelectedIndexChanged += (sender, e) => { if (!updating && Selected != null) FilterSetTransmitted?.Invoke(Selected.Item1); };
            mode.SelectedIndexChanged += (sender, e) => { if (!updating && mode.SelectedIndex >= 0) SelectionModeChanged?.Invoke(modes[mode.SelectedIndex]); };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(Button("New optimization", () => NewOptimizationRequested?.Invoke()));
            buttons.Controls.Add(Button("Remove", () => { if (Selected != null) FilterSetRemoveRequested?.Invoke(Selected.Item1); }));
            buttons.Controls.Add(Button("Export current filters", () => ExportCurrentFiltersRequested?.Invoke()));
            exportSet = Button("Export set", () => { if (Selected != null) FilterSetExportRequested?.Invoke(Selected.Item2); });
            exportSet.Enabled = false;
            buttons.Controls.Add(exportSet);
            Controls.Add(sets);
            Controls.Add(mode);
            Controls.Add(buttons);
            Size = new System.Drawing.Size(320, 240);
        }

        public event Action NewOptimizationRequested;

        public event Action<ulong> FilterSetRemoveRequested;

        public event Action<ulong> FilterSetTransmitted;

        public event Action ExportCurrentFiltersRequested;

        public event Action<s4fgi.FilterSetSelectionMode> SelectionModeChanged;

        public event Action<string> FilterSetExportRequested;

        public object GetUserInterface()
        {
            return this;
        }

        public IList<Tuple<ulong, string>> FilterSets
        {
            get => filterSets;
            set
            {
                ulong selected = SelectedSet;
                filterSets = value;
                Silently(() =>
                {
                    sets.Items.Clear();
                    foreach (Tuple<ulong, string> set in value)
                    {
                        sets.Items.Add(set);
                    }
                });
                SelectedSet = selected;
            }
        }

        public ulong SelectedSet
        {
            get => Selected == null ? 0 : Selected.Item1;
            set => Silently(() =>
            {
                int index = -1;
                for (int i = 0; i < sets.Items.Count; i++)
                {
                    if (((Tuple<ulong, string>)sets.Items[i]).Item1 == value)
                    {
                        index = i;
                    }
                }
                sets.SelectedIndex = index;
            });
        }

        public bool FilterExportEnabled
        {
            get => exportSet.Enabled;
            set => exportSet.Enabled = value;
        }

        public s4fgi.FilterSetSelectionMode SelectionMode
        {
            get => mode.SelectedIndex < 0 ? s4fgi.FilterSetSelectionMode.reep : modes[mode.SelectedIndex];
            set => Silently(() => mode.SelectedIndex = Array.IndexOf(modes, value));
        }

        private Tuple<ulong, string> Selected => sets.SelectedItem as Tuple<ulong, string>;

        private void Silently(Action change)
        {
            updating = true;
            try
            {
                change();
            }
            finally
            {
                updating = false;
            }
        }

        private static Button Button(string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => click();
            return button;
        }
    }
}
