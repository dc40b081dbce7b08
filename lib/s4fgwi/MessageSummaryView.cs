using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The counts of a project's messages by kind (s4fgi.IMessageSummaryView: SetErrorCount errors, SetWarningCount warnings, SetInfoCount infos, SetSuccessCount
    /// successes) with a link that asks for the whole list (ListRequested).
    /// </summary>
    public class MessageSummaryView : UserControl, s4fgi.IMessageSummaryView
    {
        private readonly Label errors = new Label { AutoSize = true };
        private readonly Label warnings = new Label { AutoSize = true };
        private readonly Label infos = new Label { AutoSize = true };
        private readonly Label successes = new Label { AutoSize = true };

        public MessageSummaryView()
        {
            var link = new LinkLabel { Text = "Show messages", AutoSize = true };
            link.LinkClicked += (sender, e) => ListRequested?.Invoke();
            var row = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = Padding.Empty, Padding = new Padding(0, 1, 0, 1) };
            // A status bar's host keeps its control's own size: the view takes the size of the row, which follows the texts;
            // with its 1 px edges the row is as high as a status label, so the bar keeps its height when the labels are empty.
            row.SizeChanged += (sender, e) => Size = row.Size;
            row.Controls.AddRange(new Control[] { errors, warnings, infos, successes, link });
            Controls.Add(row);
        }

        public event Action ListRequested;

        public object View => this;

        public void SetErrorCount(object value)
        {
            errors.Text = "Errors: " + value;
        }

        public void SetWarningCount(object value)
        {
            warnings.Text = "Warnings: " + value;
        }

        public void SetInfoCount(object value)
        {
            infos.Text = "Info: " + value;
        }

        public void SetSuccessCount(object value)
        {
            successes.Text = "Success: " + value;
        }
    }
}
