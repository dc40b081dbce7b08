using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// A view (SetView) with a height ruler on its left (shown by ShowRuler, hidden by HideRuler). The ruler spans
    /// the visible world bounds (SetWorldBounds, in metres) over the height of the view's canvas (its part that
    /// fills it, below its toolbars) and labels them in the length unit that SetUnitPerMetre gives as the value of
    /// one metre. ShownRulerWidth is the width the ruler takes, 0 while it is hidden.
    /// </summary>
    public class WinFormsRendererView : UserControl, s4fgi.RendererView
    {
        private const int RulerWidth = 48;
        private readonly Ruler ruler = new Ruler { Dock = DockStyle.Left, Width = RulerWidth };
        private Control content;

        public WinFormsRendererView()
        {
            Controls.Add(ruler);
        }

        public int ShownRulerWidth
        {
            get { return ruler.Visible ? RulerWidth : 0; }
        }

        public void SetView(object value)
        {
            if (content != null) Controls.Remove(content);
            content = (Control)value;
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            content.BringToFront();
            ruler.Canvas = content.Controls.Cast<Control>().FirstOrDefault(control => control.Dock == DockStyle.Fill) ?? content;
        }

        public object GetView()
        {
            return this;
        }

        public void ShowRuler()
        {
            ruler.Visible = true;
        }

        public void HideRuler()
        {
            ruler.Visible = false;
        }

        public void SetWorldBounds(object value0, object value1, object value2, object value3)
        {
            ruler.Low = Convert.ToDouble(value1);
            ruler.High = Convert.ToDouble(value3);
            ruler.Invalidate();
        }

        public void SetUnitPerMetre(object value)
        {
            ruler.UnitsPerMetre = Convert.ToDouble(value);
            ruler.Invalidate();
        }

        /// <summary>
        /// Ticks at a round step of the display unit (1, 2 or 5 times a power of ten), about every 40 pixels.
        /// </summary>
        private class Ruler : Control
        {
            public double High = 1;
            public double Low;
            public double UnitsPerMetre = 1;
            public Control Canvas;

            public Ruler()
            {
                DoubleBuffered = true;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                double low = Low * UnitsPerMetre;
                double high = High * UnitsPerMetre;
                Rectangle canvas = Canvas == null ? ClientRectangle : RectangleToClient(Canvas.RectangleToScreen(Canvas.ClientRectangle));
                if (!(high > low) || canvas.Height <= 0) return;
                double step = RoundStep((high - low) * 40 / canvas.Height);
                using (Brush brush = new SolidBrush(ForeColor))
                using (Pen pen = new Pen(ForeColor))
                {
                    for (double value = Math.Ceiling(low / step) * step; value <= high; value += step)
                    {
                        float y = (float)(canvas.Top + (high - value) / (high - low) * canvas.Height);
                        e.Graphics.DrawLine(pen, Width - 6, y, Width, y);
                        e.Graphics.DrawString(value.ToString("0.##"), Font, brush, 2, y - Font.Height / 2f);
                    }
                }
            }

            private static double RoundStep(double rough)
            {
                double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
                double fraction = rough / power;
                return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * power;
            }
        }
    }
}
