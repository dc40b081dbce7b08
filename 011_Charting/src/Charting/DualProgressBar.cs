/*
 * Draws two horizontal progress bars in one control: a full-height back bar and a narrower bar
 * painted over it, inset top and bottom by PrimaryScaleMargin. Each property setter stores its
 * value only when it differs from the current one, then calls Changed, which invalidates the
 * control and raises PropertyChanged. The resulting repaint runs OnPaint, which turns each scale's
 * value into a pixel width and picks the widths and colors of the two bars from ExchangeScales and
 * KeepColorsOnExchangedScales.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// A user-painted control with two independent ranges, each given by its own minimum, maximum
    /// and current value.
    /// </summary>
    public class DualProgressBar : UserControl
    {
        // Events
        #region MyEvents
        #region PropertyChanged
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Wird ausgelöst, wenn sich die Werte ändern
        /// </summary>
        [Category("DualProgressBar")]
        [Description("Informiert über Änderungen an den Properties dieser Klasse")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Explicit accessors store handlers in the propertyChanged field, so Changed can check
            // it for null and invoke it directly.
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }
        #endregion
        #endregion

        #region MyVariables
        /// <summary>
        /// No setter clamps or cross-checks these values, so a value outside its minimum and
        /// maximum yields a bar wider than the control or a negative width.
        /// </summary>
        private int primaryMinimum = 0, primaryMaximum = 100, primaryValue = 0;
        private int secondaryMinimum = 0, secondaryMaximum = 100, secondaryValue = 0;
        private bool exchangeScales = false;
        /// <summary>
        /// Pixels removed from both the top and the bottom of the inset bar; with the default
        /// height of 18 it is drawn 14 pixels high, starting at y = 2.
        /// </summary>
        private int primaryScaleMargin = 2;
        private Color borderColor = Color.Black;
        private Color primaryColor = Color.DarkGreen;
        private Color secondaryColor = Color.LightGreen;
        /// <summary>
        /// When false, colors stay with the bar's position on exchange; when true, they stay with
        /// the scale.
        /// </summary>
        private bool keepColorsOnExchangedScales = false;
        #endregion

        private IContainer components;

        public DualProgressBar()
        {
            // Double buffering, user painting and painting only in WM_PAINT together let OnPaint
            // draw every pixel itself into a buffer.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// The Minimum Value for the primary scale.
        /// </summary>    
        [DefaultValue(0)]
        [Category("DualProgressBar")]
        [Description("The Minimum Value for the primary scale.")]
        public int PrimaryMinimum
        {
            get { return primaryMinimum; }
            set
            {
                int oldValue = primaryMinimum;
                int newValue = value;
                // Assigning the current value returns early, with no repaint and no event; every
                // setter below follows this pattern.
                if (oldValue != newValue)
                {
                    primaryMinimum = value;
                    Changed("PrimaryMinimum");
                }
            }
        }

        /// <summary>
        /// The Maximum Value for the primary scale.
        /// </summary>    
        [DefaultValue(100)]
        [Category("DualProgressBar")]
        [Description("The Maximum Value for the primary scale.")]
        public int PrimaryMaximum
        {
            get { return primaryMaximum; }
            set
            {
                int oldValue = primaryMaximum;
                int newValue = value;
                if (oldValue != newValue)
                {
                    primaryMaximum = value;
                    Changed("PrimaryMaximum");
                }
            }
        }

        /// <summary>
        /// The current Value for the primary scale.
        /// </summary>
        [DefaultValue(0)]
        [Category("DualProgressBar")]
        [Description("The current Value for the primary scale.")]
        public int PrimaryValue
        {
            get { return primaryValue; }
            set
            {
                int oldValue = primaryValue;
                int newValue = value;
                if (oldValue != newValue)
                {
                    primaryValue = value;
                    Changed("PrimaryValue");
                }
            }
        }

        /// <summary>
        /// The Minimum Value for the secondary scale.
        /// </summary>    
        [DefaultValue(0)]
        [Category("DualProgressBar")]
        [Description("The Minimum Value for the secondary scale.")]
        public int SecondaryMinimum
        {
            get { return secondaryMinimum; }
            set
            {
                int oldValue = secondaryMinimum;
                int newValue = value;
                if (oldValue != newValue)
                {
                    secondaryMinimum = value;
                    Changed("SecondaryMinimum");
                }
            }
        }

        /// <summary>
        /// The Maximum Value for the secondary scale.
        /// </summary>    
        [DefaultValue(100)]
        [Category("DualProgressBar")]
        [Description("The Maximum Value for the secondary scale.")]
        public int SecondaryMaximum
        {
            get { return secondaryMaximum; }
            set
            {
                int oldValue = secondaryMaximum;
                int newValue = value;
                if (oldValue != newValue)
                {
                    secondaryMaximum = value;
                    Changed("SecondaryMaximum");
                }
            }
        }

        /// <summary>
        /// The current Value for the secondary scale.
        /// </summary>
        [DefaultValue(0)]
        [Category("DualProgressBar")]
        [Description("The current Value for the secondary scale.")]
        public int SecondaryValue
        {
            get { return secondaryValue; }
            set
            {
                int oldValue = secondaryValue;
                int newValue = value;
                if (oldValue != newValue)
                {
                    secondaryValue = value;
                    Changed("SecondaryValue");
                }
            }
        }

        public bool ExchangeScales
        {
            get { return exchangeScales; }
            set
            {
                bool oldValue = exchangeScales;
                bool newValue = value;
                if (oldValue != newValue)
                {
                    exchangeScales = value;
                    Changed("ExchangeScales");
                }
            }
        }

        public int PrimaryScaleMargin
        {
            get { return primaryScaleMargin; }
            set
            {
                int oldValue = primaryScaleMargin;
                int newValue = value;
                if (oldValue != newValue)
                {
                    primaryScaleMargin = value;
                    Changed("PrimaryScaleMargin");
                }
            }
        }
        #endregion


        protected override void OnPaint(PaintEventArgs e)
        {
            // Only FixedSingle draws a border, using BorderColor around the client rectangle;
            // other border styles add nothing here.
            switch (this.BorderStyle)
            {
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.BorderColor, ButtonBorderStyle.Solid);
                    break;
            }

            base.OnPaint(e);

            // Multiplying before dividing keeps integer precision: width 150, value 40 on 0..100
            // gives 148 * 40 / 100 = 59 pixels. Maximum must differ from minimum for each scale,
            // since the code divides by their difference.
            int primaryBarWidth = (this.Width - 2) * (PrimaryValue - PrimaryMinimum) / (PrimaryMaximum - PrimaryMinimum);
            int secondaryBarWidht = (this.Width - 2) * (SecondaryValue - SecondaryMinimum) / (SecondaryMaximum - SecondaryMinimum);

            using (SolidBrush sb = new SolidBrush(Color.White))
            {
                // The whole control is first cleared to white; the two bars are then drawn over
                // it, back bar first.
                e.Graphics.FillRectangle(sb, 0, 0, this.Width, this.Height);
                // The back bar spans the full client height. Unexchanged it shows the secondary
                // width in SecondaryColor; exchanged it shows the primary width, in PrimaryColor
                // only when KeepColorsOnExchangedScales is set, else SecondaryColor.
                sb.Color = ExchangeScales && keepColorsOnExchangedScales ? PrimaryColor : SecondaryColor;
                e.Graphics.FillRectangle(sb, 0, 0, ExchangeScales ? primaryBarWidth : secondaryBarWidht, this.ClientSize.Height);
                // The inset bar is drawn last, so it stays visible wherever it overlaps the back
                // bar; it takes the other scale's width and the color the back bar did not use.
                sb.Color = ExchangeScales && keepColorsOnExchangedScales ? SecondaryColor : PrimaryColor;
                e.Graphics.FillRectangle(sb, 0, PrimaryScaleMargin, ExchangeScales ? secondaryBarWidht : primaryBarWidth, this.ClientSize.Height - 2 * PrimaryScaleMargin);
            }
        }

        #region Colors
        /// <summary>
        /// The Border Color. This is the Frame around the Primary or Secondary ScaleBars.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                // Color inequality compares the ARGB value together with name and state, so a
                // named color and an equal-ARGB unnamed color still count as a change.
                bool oldValue = borderColor != value;
                if (oldValue)
                {
                    borderColor = value;
                    Changed("BorderColor");
                }
            }
        }

        /// <summary>
        /// The Primary ScaleBarColor. This will be the filled color when Exchanged scales is off.
        /// </summary>
        public Color PrimaryColor
        {
            get { return primaryColor; }
            set
            {
                bool oldValue = primaryColor != value;
                if (oldValue)
                {
                    primaryColor = value;
                    Changed("PrimaryColor");
                }
            }
        }

        /// <summary>
        /// The Secondary ScaleBarColor. This will be the filled color when Exchanged scales is on.
        /// </summary>
        public Color SecondaryColor
        {
            get { return secondaryColor; }
            set
            {
                bool oldValue = secondaryColor != value;
                if (oldValue)
                {
                    secondaryColor = value;
                    Changed("SecondaryColor");
                }
            }
        }

        /// <summary>
        /// Determines if the original colors for PrimaryColor and SecondaryColor are kept when the scales are exchanged or not. 
        /// </summary>
        public bool KeepColorsOnExchangedScales
        {
            get { return keepColorsOnExchangedScales; }
            set
            {
                bool oldValue = keepColorsOnExchangedScales;
                bool newValue = value;
                if (oldValue != newValue)
                {
                    keepColorsOnExchangedScales = value;
                    Changed("KeepColorsOnExchangedScales");
                }
            }
        }
        #endregion

        #region protected void Changed()
        /// <summary>
        /// Repaints the control and invokes all registered event handlers to the PropertyChanged event.
        /// </summary>
        /// <param name="p"></param>
        private void Changed(string p)
        {
            // Invalidate only queues a repaint, so handlers run before OnPaint and see the new
            // value through the getters.
            this.Invalidate();
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        #endregion

        #region standard Methoden
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Sets the default size of 150 by 18 pixels that the margin example above is based on.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DualProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DualProgressBar";
            this.Size = new System.Drawing.Size(150, 18);
            this.ResumeLayout(false);
        }
        #endregion
        
    }
}
