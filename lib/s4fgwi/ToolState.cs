using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The top view's venue tools: two toolbar toggles (insert receiver, insert audience area) and whether a
    /// selection is being made. A click on a toggle raises its event; setting a flag from code only moves the button.
    /// </summary>
    public class ToolState : s4fgi.IToolState
    {
        private readonly ToolStripButton receiverButton;
        private readonly ToolStripButton audienceAreaButton;

        public ToolState()
        {
            receiverButton = new ToolStripButton("Insert receiver") { CheckOnClick = true };
            receiverButton.Click += (sender, e) => ReceiverInsertModeChanged?.Invoke();
            audienceAreaButton = new ToolStripButton("Insert audience area") { CheckOnClick = true };
            audienceAreaButton.Click += (sender, e) => AudienceAreaInsertModeChanged?.Invoke();
        }

        public bool IsSelecting { get; set; }

        public bool IsInsertingReceiver
        {
            get { return receiverButton.Checked; }
            set { receiverButton.Checked = value; }
        }

        public bool IsInsertingAudienceArea
        {
            get { return audienceAreaButton.Checked; }
            set { audienceAreaButton.Checked = value; }
        }

        public event Action ReceiverInsertModeChanged;

        public event Action AudienceAreaInsertModeChanged;

        public IEnumerable<object> GetSelectedItems()
        {
            return new object[] { receiverButton, audienceAreaButton };
        }
    }
}
