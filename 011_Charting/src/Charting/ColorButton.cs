/*
 * A button that draws a colour swatch and a small drop arrow in place of text, and opens a
 * ColorPickerForm below itself when clicked. The click hands the form the current colour and this
 * button as owner, and marks the picker open so the button paints pushed. SetColor changes the
 * colour and raises ColorChanged, while setting SelectedColor directly only repaints. The pushed
 * look lasts until IsPickerOpen is set back to false.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Charting
{
    /// <summary>
    /// Colour button.
    /// </summary>
    public class ColorButton : Button
    {
        #region Fields

        Color color = Color.Red;

        /// <summary>
        /// True between mouse down and mouse up; the button paints pushed only while the cursor is
        /// also over it.
        /// </summary>
        bool mouseDown;

        bool pickerOpen;

        private IContainer components;
        #endregion

        public event EventHandler ColorChanged;

        #region Constructor
        public ColorButton()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Color.
        /// </summary>
        public Color SelectedColor
        {
            get { return color; }
            
            set
            {
                if (color != value)
                {
                    color = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets the colour first so ColorChanged handlers read the new value; the event is raised
        /// even when the colour is unchanged.
        /// </summary>
        internal void SetColor(Color newColor)
        {
            SelectedColor = newColor;
            if (ColorChanged != null)
            {
                this.ColorChanged(this, new EventArgs());
            }
        }

        internal bool IsPickerOpen
        {
            get
            {
                return this.pickerOpen;
            }
            set
            {
                this.pickerOpen = value;
            }
        }

        /// <summary>
        /// Text.
        /// </summary>
        public override string Text
        {
            // Always empty, and the setter discards the value, so no caption is drawn over the
            // swatch.
            get
            {
                return "";
            }
            set
            {
                base.Text = "";
            }
        }
        #endregion

        #region Event Handlers
        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseDown = false;
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Refresh repaints at once so the pushed state shows before the form opens.
            // base.OnClick is not called, so Click handlers are not raised here.
            this.pickerOpen = true;
            Refresh();
            ColorPickerForm m = new ColorPickerForm();
            m.CurrentColor = this.SelectedColor;
            m.NewColor = this.SelectedColor;
            m.OwnerButton = this;
            // Converts the button's bottom-left corner from parent to screen coordinates so the
            // form drops down under it; this needs a Parent.
            m.Location = this.Parent.PointToScreen(new Point(this.Left, Bottom));
            m.Show();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int pressOffset = 0;
            if (this.pickerOpen || (mouseDown && RectangleToScreen(ClientRectangle).Contains(Cursor.Position)))
            {
                ControlPaint.DrawButton(e.Graphics, ClientRectangle, ButtonState.Pushed);
                pressOffset = 1;
            }
            // For an unpressed 80 by 23 client area, the swatch is at (5,5) and sized 56 by 12, so
            // its right edge is 61; pressing shifts it by one pixel.
            Rectangle rectangle = new Rectangle(ClientRectangle.Left + 5 + pressOffset, ClientRectangle.Top + 5 + pressOffset, ClientRectangle.Width - 24, ClientRectangle.Height - 11);
            Pen pen = new Pen(SystemColors.ControlDark);
            using (pen)
            {
                if (Enabled)
                {
                    // The checkerboard under the fill lets transparent colours show through.
                    ColorPickerForm.DrawCheckerboard(e.Graphics, rectangle);
                    Brush brush = new SolidBrush(this.color);
                    using (brush)
                    {
                        e.Graphics.FillRectangle(brush, rectangle);
                    }
                    e.Graphics.DrawRectangle(pen, rectangle);
                }
                // Dark and light lines one pixel apart form an etched divider between swatch and
                // arrow, drawn even when disabled.
                e.Graphics.DrawLine(pen, rectangle.Right + 4, rectangle.Top, rectangle.Right + 4, rectangle.Bottom);
            }
            Pen pen2 = new Pen(SystemColors.ControlLightLight);
            using (pen2)
            {
                e.Graphics.DrawLine(pen2, rectangle.Right + 5, rectangle.Top, rectangle.Right + 5, rectangle.Bottom);
            }
            Color arrowColor = Enabled ? SystemColors.ControlText : SystemColors.GrayText;
            Pen pen3 = new Pen(arrowColor);
            using (pen3)
            {
                // With the example above, the point is (61,11) and the three lines cover x 70 to
                // 74 at y 10, x 71 to 73 at y 11, and x 72 from y 11 to 12, a small downward
                // triangle.
                Point point = new Point(rectangle.Right, (ClientRectangle.Height + pressOffset) / 2);
                e.Graphics.DrawLine(pen3, point.X + 9, point.Y - 1, point.X + 13, point.Y - 1);
                e.Graphics.DrawLine(pen3, point.X + 10, point.Y, point.X + 12, point.Y);
                e.Graphics.DrawLine(pen3, point.X + 11, point.Y, point.X + 11, point.Y + 1);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && null != this.components)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
#region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
        }
        #endregion
    }
}
