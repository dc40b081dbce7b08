using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms input configuration view: a drop-down of the configuration names above
    /// the filter views of the chosen configuration.
    /// </summary>
    public class InputView : UserControl, s4fgi.IInputView
    {
        private readonly ComboBox choices;
        private readonly FlowLayoutPanel content;
        private bool showing;

        public InputView()
        {
            content = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            choices = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            choices.SelectedIndexChanged += OnSelectedIndexChanged;
            Controls.Add(content);
            Controls.Add(choices);
        }

        public event Action<string> SelectionEdited;

        public void SetChoices(IEnumerable<string> names)
        {
            showing = true;
            choices.Items.Clear();
            choices.Items.AddRange(names.Cast<object>().ToArray());
            showing = false;
        }

        public object GetSelected()
        {
            return this;
        }

        /// <summary>Shows the chosen configuration; this raises no SelectionEdited.</summary>
        public void ShowSelected(string name)
        {
            showing = true;
            choices.Enabled = true;
            choices.SelectedItem = name;
            showing = false;
        }

        /// <summary>With nothing to choose from, the drop-down is disabled.</summary>
        public void ShowNoChoices()
        {
            choices.Enabled = false;
        }

        public void ClearContent()
        {
            content.Controls.Clear();
        }

        public void AddContent(object view)
        {
            content.Controls.Add((Control)view);
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!showing && choices.SelectedItem != null)
            {
                SelectionEdited?.Invoke((string)choices.SelectedItem);
            }
        }
    }
}
