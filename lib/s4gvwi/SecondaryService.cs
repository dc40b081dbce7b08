using System;
using System.Drawing;
using System.Windows.Forms;

namespace s4gvwi
{
    /// <summary>
    /// The Windows Forms views of the virtual EQ: a double-buffered control drawn by its painter.
    /// </summary>
    public class SecondaryService : s4gvg.ISecondaryService
    {
        public object CreateCurveView(Action<Graphics, int, int> paint)
        {
            var view = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, true, null);
            view.Paint += (sender, e) => paint(e.Graphics, view.ClientSize.Width, view.ClientSize.Height);
            view.Resize += (sender, e) => view.Invalidate();
            return view;
        }

        public void Redraw(object view)
        {
            ((Control)view).Invalidate();
        }
    }
}
