using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using s4dti;

namespace s4fgwi
{
    /// <summary>
    /// The receiver flags drawn over a chart's top right corner (002's ReceiverOverlayPresenter drives
    /// it): one numbered flag per receiver (SetFlag adds or updates, RemoveFlag removes, ClearFlags clears, SetFlagVisible shows
    /// or crosses out), the current receiver circled (CurrentReceiver), the highlighted one framed (HighlightedReceiver) and the
    /// extra selection (SetSelection) underlined. Position is the top right point; a click raises ReceiverClicked, a
    /// Ctrl+click ReceiverToggled. OutlinePaint..BackgroundPaint are the outline, cross, circle, number, foreground and background
    /// paints; OverlayVisible shows or hides the overlay.
    /// </summary>
    public class ReceiverFlagsView : UserControl, s4fgi.OverlayView
    {
        private const int FlagSize = 20;

        private readonly List<s4fgi.FlagStyle> flags = new List<s4fgi.FlagStyle>();
        private readonly Dictionary<ulong, bool> visible = new Dictionary<ulong, bool>();
        private List<ulong> selected = new List<ulong>();
        private Tuple<int, int> position = new Tuple<int, int>(0, 0);
        private object outline, cross, circle, number, foreground, background, current, highlighted;

        public ReceiverFlagsView()
        {
            DoubleBuffered = true;
            Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Height = FlagSize + 4;
            PlaceFlags();
        }

        public event Action<ulong> ReceiverClicked;

        public event Action<ulong> ReceiverToggled;

        public void SetFlag(object value0, object value1)
        {
            var flag = (s4fgi.FlagStyle)value0;
            int index = flags.FindIndex(f => f.Id == flag.Id);
            if (index < 0) flags.Add(flag); else flags[index] = flag;
            visible[flag.Id] = (bool)value1;
            PlaceFlags();
        }

        public void RemoveFlag(object value)
        {
            flags.RemoveAll(f => f.Id == (ulong)value);
            visible.Remove((ulong)value);
            PlaceFlags();
        }

        public void ClearFlags()
        {
            flags.Clear();
            visible.Clear();
            PlaceFlags();
        }

        public void SetFlagVisible(object value0, object value1)
        {
            visible[(ulong)value0] = (bool)value1;
            Invalidate();
        }

        public void SetSelection(object value)
        {
            selected = new List<ulong>((IEnumerable<ulong>)value);
            Invalidate();
        }

        public object Position
        {
            get { return position; }
            set { position = (Tuple<int, int>)value; PlaceFlags(); }
        }

        public object OutlinePaint { get { return outline; } set { outline = value; Invalidate(); } }

        public object CrossPaint { get { return cross; } set { cross = value; Invalidate(); } }

        public object CirclePaint { get { return circle; } set { circle = value; Invalidate(); } }

        public object NumberPaint { get { return number; } set { number = value; Invalidate(); } }

        public object ForegroundPaint { get { return foreground; } set { foreground = value; Invalidate(); } }

        public object BackgroundPaint
        {
            get { return background; }
            set { background = value; BackColor = ColorOf(value); }
        }

        public object OverlayVisible { get { return Visible; } set { Visible = (bool)value; } }

        public object CurrentReceiver { get { return current; } set { current = value; Invalidate(); } }

        public object HighlightedReceiver { get { return highlighted; } set { highlighted = value; Invalidate(); } }

        private void PlaceFlags()
        {
            Width = Math.Max(1, flags.Count * FlagSize + 4);
            Location = new Point(position.Item1 - Width, position.Item2);
            Invalidate();
        }

        private static Color ColorOf(object paint)
        {
            return paint is IPaint ? ((IPaint)paint).Color : SystemColors.ControlText;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < flags.Count; i++)
            {
                var flag = flags[i];
                var box = new Rectangle(2 + i * FlagSize, 2, FlagSize - 2, FlagSize - 2);
                using (var fill = new SolidBrush(Color.FromArgb(flag.Color.Item1, flag.Color.Item2, flag.Color.Item3)))
                    e.Graphics.FillRectangle(fill, box);
                using (var pen = new Pen(ColorOf(outline)))
                    e.Graphics.DrawRectangle(pen, box);
                TextRenderer.DrawText(e.Graphics, flag.Number.ToString(), Font, box, ColorOf(number),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                bool shown;
                if (visible.TryGetValue(flag.Id, out shown) && !shown)
                    using (var pen = new Pen(ColorOf(cross), 2))
                    {
                        e.Graphics.DrawLine(pen, box.Left, box.Top, box.Right, box.Bottom);
                        e.Graphics.DrawLine(pen, box.Left, box.Bottom, box.Right, box.Top);
                    }
                if (Equals(current, flag.Id))
                    using (var pen = new Pen(ColorOf(circle), 2))
                        e.Graphics.DrawEllipse(pen, box);
                if (Equals(highlighted, flag.Id))
                    using (var pen = new Pen(ColorOf(foreground)))
                        e.Graphics.DrawRectangle(pen, box.Left - 1, box.Top - 1, box.Width + 2, box.Height + 2);
                if (selected.Contains(flag.Id))
                    using (var pen = new Pen(ColorOf(foreground), 2))
                        e.Graphics.DrawLine(pen, box.Left, box.Bottom + 1, box.Right, box.Bottom + 1);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = (e.X - 2) / FlagSize;
            if (e.X < 2 || index >= flags.Count) return;
            ulong id = flags[index].Id;
            if ((ModifierKeys & Keys.Control) != 0) ReceiverToggled?.Invoke(id); else ReceiverClicked?.Invoke(id);
        }
    }
}
