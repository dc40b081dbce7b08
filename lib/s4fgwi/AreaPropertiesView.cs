using System;
using System.Drawing;
using System.Globalization;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// What the Windows Forms views of one audience area share: a header with an open/close button, the
    /// area's name, its point label and a remove button, and below it the details (the coordinates the view adds, the
    /// mode and the check boxes) that open and close. Shown values raise no edit; a value typed in a
    /// box is handed on when the box is left or Enter is pressed.
    /// </summary>
    public abstract class AreaPropertiesView : UserControl
    {
        private readonly TextBox nameBox;
        private readonly Label labelName;
        private readonly Label labelPath;
        private readonly ComboBox modeBox;
        private readonly TableLayoutPanel details;
        private readonly FlowLayoutPanel checks;
        private readonly CheckBox open;
        private readonly Color normalColor;

        protected AreaPropertiesView()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            normalColor = BackColor;
            var header = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            open = new CheckBox { Appearance = Appearance.Button, Text = "...", AutoSize = true, Checked = true };
            header.Controls.Add(open);
            nameBox = AddBox(header, text => NameEdited?.Invoke(text));
            labelName = new Label { AutoSize = true };
            labelPath = new Label { AutoSize = true };
            var remove = new Button { Text = "Remove", AutoSize = true };
            remove.Click += (sender, e) => RemoveRequested?.Invoke();
            header.Controls.AddRange(new Control[] { labelName, labelPath, remove });
            details = new TableLayoutPanel { AutoSize = true, ColumnCount = 2 };
            modeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            modeBox.Items.AddRange(new object[] { s4fgi.ViewMode.Start, s4fgi.ViewMode.Middle, s4fgi.ViewMode.End });
            modeBox.SelectionChangeCommitted += (sender, e) => ModeEdited?.Invoke((s4fgi.ViewMode)modeBox.SelectedItem);
            details.Controls.Add(new Label { Text = "Mode", AutoSize = true });
            details.Controls.Add(modeBox);
            checks = new FlowLayoutPanel { AutoSize = true, WrapContents = true };
            open.CheckedChanged += (sender, e) => details.Visible = checks.Visible = open.Checked;
            var content = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            content.Controls.AddRange(new Control[] { header, details, checks });
            // The check boxes wrap at the width of the panel that holds the view, as the zone panel's top row does.
            Action fit = () => checks.MaximumSize = new Size(Parent == null ? 0 : Math.Max(1, Parent.ClientSize.Width - Margin.Horizontal - content.Margin.Horizontal - checks.Margin.Horizontal), 0);
            ParentChanged += (sender, e) => { fit(); if (Parent != null) Parent.ClientSizeChanged += (s, a) => fit(); };
            Controls.Add(content);
        }

        public event Action<string> NameEdited;

        public event Action<s4fgi.ViewMode> ModeEdited;

        public event Action RemoveRequested;

        public void ShowName(object value)
        {
            ShowValue(nameBox, value);
        }

        public void ShowMode(object value)
        {
            modeBox.SelectedItem = value;
        }

        public void ShowLabelName(object value)
        {
            labelName.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public void ShowLabelPath(object value)
        {
            labelPath.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public void Highlight()
        {
            BackColor = SystemColors.Highlight;
        }

        public void ClearHighlight()
        {
            BackColor = normalColor;
        }

        /// <summary>Opens (true) or closes the details below the header; the user can open them again with the header's button.</summary>
        protected void OpenDetails(bool value)
        {
            open.Checked = value;
        }

        /// <summary>Adds a number box to the details; a typed number goes to edited, other text is undone.</summary>
        protected TextBox AddNumber(string caption, Action<double> edited)
        {
            details.Controls.Add(new Label { Text = caption, AutoSize = true });
            return AddBox(details, text =>
            {
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    edited(number);
                }
            });
        }

        protected IObservable<bool> AddCheck(string caption)
        {
            var box = new CheckBox { Text = caption, AutoSize = true };
            checks.Controls.Add(box);
            return Observable.FromEventPattern<EventHandler, EventArgs>(h => box.CheckedChanged += h, h => box.CheckedChanged -= h).Select(e => box.Checked);
        }

        protected static void ShowValue(TextBox box, object value)
        {
            box.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.###}", value);
            box.Tag = box.Text;
        }

        /// <summary>
        /// A box whose text, when changed by the user, goes to edited; the shown text comes back
        /// first, so a rejected edit leaves the stored value.
        /// </summary>
        private static TextBox AddBox(Control parent, Action<string> edited)
        {
            var box = new TextBox { Width = 80 };
            Action<string> commit = text =>
            {
                if (text != (string)box.Tag)
                {
                    box.Text = (string)box.Tag;
                    edited(text);
                }
            };
            TextBoxCommit.ApplyOnLeave(box, commit);
            TextBoxCommit.ApplyOnEnter(box, commit);
            parent.Controls.Add(box);
            return box;
        }
    }
}
