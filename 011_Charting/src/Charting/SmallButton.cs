using System.Drawing;
using System.Windows.Forms;

namespace Charting
{
    /// <summary>A small button that shows an up or down arrow, such as a show/hide toggle.</summary>
    public class SmallButton : Button
    {
        private SmallButtonSymbol symbol;
        private SmallButtonStyle style;

        public SmallButton()
        {
            Size = new Size(16, 16);
        }

        public SmallButtonSymbol Symbol
        {
            get { return symbol; }
            set
            {
                symbol = value;
                Invalidate();
            }
        }

        public SmallButtonStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                FlatStyle = value == SmallButtonStyle.Flat ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value == SmallButtonStyle.Flat ? 0 : 1;
            }
        }

        /// <summary>Draws the arrow as a triangle centred in the button, pointing the symbol's way.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float size = System.Math.Min(ClientSize.Width, ClientSize.Height) / 3f;
            float x = ClientSize.Width / 2f;
            float y = ClientSize.Height / 2f;
            float tip = symbol == SmallButtonSymbol.ArrowUp ? -size / 2 : size / 2;
            PointF[] arrow =
            {
                new PointF(x - size, y - tip),
                new PointF(x + size, y - tip),
                new PointF(x, y + tip),
            };
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                e.Graphics.FillPolygon(brush, arrow);
            }
        }
    }
}
