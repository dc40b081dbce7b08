using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms areas view of one audience zone (s4fgi.IZoneAreasView): the zone's offset, the
    /// default/relative switch, the copy and operations buttons, and the area views one below the other.
    /// </summary>
    public class ZoneAreasView : UserControl, s4fgi.IZoneAreasView
    {
        private readonly TextBox offsetBox;
        private readonly RadioButton defaultMode;
        private readonly RadioButton relativeMode;
        private readonly Button copy;
        private readonly FlowLayoutPanel areas;

        public ZoneAreasView()
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            offsetBox = new TextBox { Width = 80 };
            TextBoxCommit.ApplyOnLeave(offsetBox, CommitOffset);
            TextBoxCommit.ApplyOnEnter(offsetBox, CommitOffset);
            defaultMode = new RadioButton { Text = "Default", AutoSize = true };
            defaultMode.Click += (sender, e) => DefaultModeRequested?.Invoke();
            relativeMode = new RadioButton { Text = "Relative", AutoSize = true };
            relativeMode.Click += (sender, e) => RelativeModeRequested?.Invoke();
            copy = new Button { Text = "Copy from...", AutoSize = true };
            copy.Click += (sender, e) => CopyRequested?.Invoke();
            var operations = new Button { Text = "Operations...", AutoSize = true };
            operations.Click += (sender, e) => OperationsRequested?.Invoke();
            bar.Controls.AddRange(new Control[] { new Label { Text = "Offset", AutoSize = true }, offsetBox, defaultMode, relativeMode, copy, operations });
            areas = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Controls.Add(areas);
            Controls.Add(bar);
        }

        public event Action OperationsRequested;
        public event Action CopyRequested;
        public event Action DefaultModeRequested;
        public event Action RelativeModeRequested;
        public event Action<double> ViewOffsetChanged;

        public void SetOffset(double offset)
        {
            offsetBox.Text = offset.ToString(CultureInfo.CurrentCulture);
            offsetBox.Tag = offsetBox.Text;
        }

        /// <summary>Puts the area views in the given order.</summary>
        public void ArrangeViews(IEnumerable<s4fgi.IAudienceView> views)
        {
            int index = 0;
            foreach (Control view in views.Cast<Control>())
            {
                areas.Controls.SetChildIndex(view, index++);
            }
        }

        public void AddView(s4fgi.IAudienceView view)
        {
            areas.Controls.Add((Control)view);
        }

        public void RemoveView(s4fgi.IAudienceView view)
        {
            areas.Controls.Remove((Control)view);
        }

        public void ShowDefaultMode()
        {
            defaultMode.Checked = true;
        }

        public void ShowRelativeMode()
        {
            relativeMode.Checked = true;
        }

        public void EnableCopy()
        {
            copy.Enabled = true;
        }

        public void DisableCopy()
        {
            copy.Enabled = false;
        }

        /// <summary>A typed offset goes to ViewOffsetChanged; text that is no number is undone.</summary>
        private void CommitOffset(string text)
        {
            double offset;
            if (text != (string)offsetBox.Tag && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out offset))
            {
                offsetBox.Tag = text;
                ViewOffsetChanged?.Invoke(offset);
                return;
            }
            offsetBox.Text = (string)offsetBox.Tag;
        }
    }
}
