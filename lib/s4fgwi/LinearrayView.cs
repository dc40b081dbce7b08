using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The boxes of a line array (s4fgi.ILinearrayView): one entry per box (its s4fgi.IElementConfigView view, added by AddElementView and taken off by
    /// RemoveElementView), "Unlock", which raises UnlockRequested, and the IIR optimization's start, which raises StartupRequested and is enabled while
    /// StartupEnabled is set. As the rigging panel lists them, a flown array's boxes (ListTopDown) are listed from the top down, a
    /// stacked one's (ListBottomUp) from the bottom up.
    /// </summary>
    public class LinearrayView : UserControl, s4fgi.ILinearrayView
    {
        private readonly FlowLayoutPanel elements = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Dock = DockStyle.Top };
        private readonly Button unlock = new Button { Text = "Unlock", AutoSize = true };
        private readonly Button start = new Button { Text = "IIR optimization", AutoSize = true };

        public LinearrayView()
        {
            unlock.Click += (sender, e) => UnlockRequested?.Invoke();
            start.Click += (sender, e) => StartupRequested?.Invoke();
            var buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Top };
            buttons.Controls.Add(unlock);
            buttons.Controls.Add(start);
            var boxes = new GroupBox { Text = "Boxes", AutoSize = true, Dock = DockStyle.Top };
            boxes.Controls.Add(elements);
            Controls.Add(buttons);
            Controls.Add(boxes);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public event Action StartupRequested;

        public event Action UnlockRequested;

        public bool StartupEnabled
        {
            get => start.Enabled;
            set => start.Enabled = value;
        }

        public void AddElementView(object value)
        {
            elements.Controls.Add((Control)value);
        }

        public void RemoveElementView(object value)
        {
            elements.Controls.Remove((Control)value);
        }

        public void ListTopDown()
        {
            elements.FlowDirection = FlowDirection.TopDown;
        }

        public void ListBottomUp()
        {
            elements.FlowDirection = FlowDirection.BottomUp;
        }
    }
}
