using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// Wrapper on Label that can resize its height to fit the text.
    /// An etched line is drawn to the right of the label text.
    /// </summary>
    public class EtchedLabel : Label
    {
        #region Members
        private int lineLengthRatio;
        private Border3DStyle borderStyle = Border3DStyle.Etched;
        private bool autoSize;
        #endregion

        #region Accessors
        #region Bordered
        /// <summary>
        /// Sets how the line beside the text should be formatted.
        /// </summary>
        [Category("Appearance")]
        public Border3DStyle Bordered
        {
            set
            {
                if (value != this.borderStyle)
                {
                    this.borderStyle = value;
                    this.Invalidate();
                }
            }
            get { return this.borderStyle; }
        }
        #endregion
        #region AutoSize
        /// <summary>
        /// Whether the control height should be resized to fit its text
        /// </summary>
        [Category("Appearance")]
        public bool AutoSize
        {
            get { return this.autoSize; }
            // Hides Label.AutoSize. Turning it on fits only the height at once; turning it off
            // leaves the current height as it is.
            set
            {
                if (value != this.autoSize)
                {
                    this.autoSize = value;

                    if (value)
                    {
                        this.Autosize();
                    }
                }
            }
        }
        #endregion
        #region LineLengthRatio
        /// <summary>
        /// Distance added after the text width before the line starts.
        /// </summary>
        public int LineLengthRatio
        {
            set
            {
                if (value != this.lineLengthRatio)
                {
                    this.lineLengthRatio = value;
                    this.Invalidate();
                }
            }
            get { return this.lineLengthRatio; }
        }
        #endregion
        #endregion

        #region Constructor
        public EtchedLabel()
        {
            // Double buffering with all painting done in WM_PAINT avoids flicker, and ResizeRedraw
            // repaints the line when the width changes.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        } 
        #endregion

        #region Draw Method
        /// <summary>
        ///  Draws line and formats text properties
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // A new brush is created on every paint and disposed once the text is drawn.
            Brush brush = new SolidBrush(this.ForeColor);

            // The text is measured wrapped to the control width, so with multi-line text the line
            // sits at the middle of the whole text block.
            SizeF size = graphics.MeasureString(this.Text, this.Font, this.Width);

            //draw text
            graphics.DrawString(Text, this.Font, brush, this.Padding.Left, this.Padding.Top);
            brush.Dispose();
            
            //draw Line
            int lineStartX = this.Padding.Left + (int)(size.Width + this.LineLengthRatio);

            // No line is drawn when the text and gap reach the right edge. For example, with
            // Padding.Left 3, text width 80.6 and a gap of 10, the line starts at x=93 and is
            // drawn only if Width is over 93.
            if (lineStartX < this.Width)
            {
                int lineStartY = this.Padding.Top + (int)(size.Height / 2);

                ControlPaint.DrawBorder3D(graphics, lineStartX, lineStartY, this.Width - lineStartX, 5, borderStyle, Border3DSide.Top);
            }
        }
        #endregion

        #region Resize Label as Needed
        #region TextChanged
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Autosize();
        }
        #endregion

        #region FontChanged
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.Autosize();
        }
        #endregion

        #region Resize
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Autosize();
        }
        #endregion

        #region PaddingChanged
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            this.Autosize();
        }
        #endregion

        #region Autosize Helper Method
        private void Autosize()
        {
            if (this.autoSize)
            {
                // Sets Height, which raises OnResize and calls Autosize again. That second call
                // assigns the same height, so it does not loop.
                this.Height = this.GetPreferredSize(Size.Empty).Height;
            }
        }
        #endregion
        #endregion
    }
}
