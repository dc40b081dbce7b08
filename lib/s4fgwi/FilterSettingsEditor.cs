using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// An input filter settings choice (s4fgi.IFilterSettingsEditor): its name (qjis) beside a drop-down of the items (aeil) whose
    /// chosen index is qjit. A choice by the user raises fyjn; setting qjit from code does not.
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
                if (!updating) fyjn?.Invoke();
            };
            name = new Label { Dock = DockStyle.Left, Width = 120, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            Controls.Add(choices);
            Controls.Add(name);
        }

        public event Action fyjn;

        /// <summary>The item labels, in the order of their indices.</summary>
        public void aeil(object value)
        {
            updating = true;
            choices.Items.Clear();
            choices.Items.AddRange(((IEnumerable<string>)value).Cast<object>().ToArray());
            updating = false;
        }

        public object aeim()
        {
            return this;
        }

        public string qjis
        {
            get => name.Text;
            set => name.Text = value;
        }

        public int qjit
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
