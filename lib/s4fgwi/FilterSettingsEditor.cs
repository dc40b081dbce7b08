using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// An input filter settings choice (s4fgi.IFilterSettingsEditor): its name (Caption) beside a drop-down of the items (SetItems) whose
    /// chosen index is SelectedIndex. A choice by the user raises SelectionChanged; setting SelectedIndex from code does not.
    /// </summary>
    public class FilterSettingsEditor : UserControl, s4fgi.IFilterSettingsEditor
    {
        private readonly Label name;
        private readonly ComboBox choices;
        private bool updating;

        public FilterSettingsEditor()
        {
            Height = 24;
            choices = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            choices.SelectedIndexChanged += (sender, e) =>
            {
                if (!updating) SelectionChanged?.Invoke();
            };
            name = new Label { Dock = DockStyle.Left, Width = 120, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            Controls.Add(choices);
            Controls.Add(name);
        }

        public event Action SelectionChanged;

        /// <summary>The item labels, in the order of their indices.</summary>
        public void SetItems(object value)
        {
            updating = true;
            choices.Items.Clear();
            choices.Items.AddRange(((IEnumerable<string>)value).Cast<object>().ToArray());
            updating = false;
        }

        public object GetView()
        {
            return this;
        }

        public string Caption
        {
            get => name.Text;
            set => name.Text = value;
        }

        public int SelectedIndex
        {
            get => choices.SelectedIndex;
            set
            {
                updating = true;
                choices.SelectedIndex = value;
                updating = false;
            }
        }
    }
}
