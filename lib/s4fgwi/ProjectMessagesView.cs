using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>The list of a project's messages (s4fgi.IProjectMessagesView): one row per message, its kind and its text.</summary>
    public class ProjectMessagesView : UserControl, s4fgi.IProjectMessagesView
    {
        /// <summary>The kinds' names, in the order of s4fgi.MessageKind: error, warning, info, success, in progress.</summary>
        private static readonly string[] KindNames = { "Error", "Warning", "Info", "Success", "In progress" };
        private readonly ListView list;
        private IList<s4fgi.MessageLine> messages = new List<s4fgi.MessageLine>();

        public ProjectMessagesView()
        {
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add("Kind", 90);
            list.Columns.Add("Message", 400);
            Controls.Add(list);
        }

        public object ViewHost => this;

        public IList<s4fgi.MessageLine> Messages
        {
            get => messages;
            set
            {
                messages = value;
                list.Items.Clear();
                list.Items.AddRange(value.Select(message => new ListViewItem(new[] { KindNames[(int)message.Kind], message.Text })).ToArray());
            }
        }
    }
}
