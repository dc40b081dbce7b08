using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// One box of a line array in its panel (s4fgi.IElementConfigView): its number and name (SetLabel) and its input configuration
    /// (SetInputConfiguration), chosen from the configurations of its box type; the shown one follows the box's (its Notified). Choosing
    /// one raises ConfigurationChosen with its key; setting them from code raises nothing.
    /// </summary>
    public class ElementConfigView : UserControl, s4fgi.IElementConfigView
    {
        private readonly Label name = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly ComboBox configuration = new ComboBox { Width = 140, DropDownStyle = ComboBoxStyle.DropDownList };
        private IList<s4fgi.IChannelItem> configurations = new List<s4fgi.IChannelItem>();
        private s4fgi.ISpeakerViewModel element;
        private bool updating;

        public ElementConfigView()
        {
            configuration.SelectedIndexChanged += (sender, e) => { if (!updating && configuration.SelectedIndex >= 0) ConfigurationChosen?.Invoke(configurations[configuration.SelectedIndex].Key); };
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Dock = DockStyle.Fill };
            row.Controls.Add(name);
            row.Controls.Add(configuration);
            Controls.Add(row);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public event Action<string> ConfigurationChosen;

        public void SetLabel(int index, string name)
        {
            this.name.Text = (index + 1) + ": " + name;
        }

        public void SetInputConfiguration(s4fgi.ISpeakerViewModel element)
        {
            if (this.element != null)
                this.element.Notified -= OnNotified;
            this.element = element;
            element.Notified += OnNotified;
            OnNotified(s4fgi.grfa.bcbc);
        }

        private void OnNotified(s4fgi.grfa change)
        {
            updating = true;
            try
            {
                configurations = element.Channels;
                configuration.Items.Clear();
                configuration.Items.AddRange(configurations.Select(channel => (object)channel.DisplayText).ToArray());
                configuration.SelectedIndex = configurations.Select(channel => channel.Key).ToList().IndexOf(element.SelectedName);
            }
            finally
            {
                updating = false;
            }
        }
    }
}
