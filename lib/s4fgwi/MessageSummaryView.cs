using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The counts of a project's messages by kind (s4fgi.grca: ooes errors, ooet warnings, ooeu infos, ooev
    /// successes) with a link that asks for the whole list (xkyr).
    /// </summary>
    public class MessageSummaryView : UserControl, s4fgi.grca
    {
        private readonly Label errors = new Label { AutoSize = true };
        private readonly Label warnings = new Label { AutoSize = true };
        private readonly Label infos = new Label { AutoSize = true };
        private readonly Label successes = new Label { AutoSize = true };

        public MessageSummaryView()
        {
            Height = 24;
            var link = new LinkLabel { Text = "Show messages", AutoSize = true };
            link.LinkClicked += (sender, e) => xkyr?.Invoke();
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            row.Controls.AddRange(new Control[] { errors, warnings, infos, successes, link });
            Controls.Add(row);
        }

        public event Action xkyr;

        public object sevs => this;

        public void ooes(object value)
        {
            errors.Text = "Errors: " + value;
        }

        public void ooet(object value)
        {
            warnings.Text = "Warnings: " + value;
        }

        public void ooeu(object value)
        {
            infos.Text = "Info: " + value;
        }

        public void ooev(object value)
        {
            successes.Text = "Success: " + value;
        }
    }
}
