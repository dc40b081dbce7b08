using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using S3.GUI;

namespace Charting
{
    /// <summary>
    /// A Legend that represents a ColorSpectrum specifying the color for a range of real values.
    /// </summary>
    [DefaultProperty("ColorSpectrum"), DefaultEvent("PropertyChanged")]
    public class ColorSpectrumLegend : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The legend subscribes to this spectrum's PropertyChanged; the ColorSpectrum setter moves
        /// the handler, so replacing the spectrum never leaves a subscription on the old one.
        /// </summary>
        private ColorSpectrum _ColorSpectrum;        

        /// <summary>
        /// Informiert darüber, dass sich Properties dieser Klasse geändert haben
        /// </summary>
        [Category("ColorSpectrumLegend"), Description("Wird bei Änderungen von Eigenschaften dieser Control ausgelöst")]
        public event PropertyChangedEventHandler PropertyChanged;


        private string _Unit = "";        
        private int _MarginIncludingTicks = 8;
        private Color _TextColor;
        private Font _FontUnit;
        private Alignment _Alignment;
        private int _MinLabelGap;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initialisiert eine neue Instanz einer ColorSpectrumLegendControl.
        /// </summary>
        public ColorSpectrumLegend()
        {
            // Aktivierung des OwnerDraw
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            _TextColor = Color.Black;
            UpdateStyles();
            // The unit font starts as the control's font. FontUnit falls back to Font whenever it
            // is null.
            _FontUnit = this.Font;
            InitializeComponent();
        }

        /// <summary>
        /// The color spectrum presented by this ColorSpectrumLegend.
        /// </summary>
        [Description("The color spectrum presented by this ColorSpectrumLegend."), DefaultValue(null), Category("ColorSpectrumLegend")]        
        public ColorSpectrum ColorSpectrum
        {
            get { return _ColorSpectrum; }
            set
            {
                // The old spectrum is unsubscribed before the new one is stored, so the legend
                // never repaints because of a spectrum it no longer shows.
                if (_ColorSpectrum != value)
                {
                    if (_ColorSpectrum != null)
                    {
                        _ColorSpectrum.PropertyChanged -= ColorSpectrum_PropertyChanged;
                    }
                    _ColorSpectrum = value;
                    if (_ColorSpectrum != null)
                    {
                        _ColorSpectrum.PropertyChanged += ColorSpectrum_PropertyChanged;
                    }
                    Invalidate();
                    OnPropertyChanged("ColorSpectrum");
                }
            }
        }

        /// <summary>
        /// Any change to the spectrum, including the range, colors or offset, triggers a full
        /// repaint.
        /// </summary>
        private void ColorSpectrum_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Optional unit, displayed below the colorbar.
        /// </summary>
        [Category("ColorSpectrumLegend"), Description("Optional unit, displayed below the colorbar."), DefaultValue("")]
        public string Unit
        {
            get { return _Unit; }
            set { if (_Unit != value) { _Unit = value; Invalidate(); OnPropertyChanged("Unit"); } }
        }
        /// <summary>
        /// Horizontal alignment of the legend within the available area.
        /// </summary>
        [Description("Horizontal alignment of the legend within the available area."), DefaultValue(Alignment.Left), Category("ColorSpectrumLegend")]
        public Alignment Alignment
        {
            get { return _Alignment; }
            set { if (_Alignment != value) { _Alignment = value; Invalidate(); OnPropertyChanged("Alignment"); } }
        }
        /// <summary>
        /// The font for the unit.
        /// </summary>
        [Description("The font for the unit."), Category("ColorSpectrumLegend")]
        public Font FontUnit
        {
            get { if (_FontUnit != null)return _FontUnit; else { return this.Font; } }
            set
            {
                if (_FontUnit != value)
                {
                    _FontUnit = value;
                    // A new unit font causes a repaint only when there is a unit text to draw.
                    if (Unit.Length > 0)
                        Invalidate();
                    OnPropertyChanged("FontUnit");
                }
            }
        }
        private bool ShouldSerializeFontUnit()
        {
            // The font is serialized only when it differs by reference from the control font, so a
            // font that only matches in value is still written.
            return _FontUnit != this.Font;
        }
        private void ResetFontUnit()
        {
            this.FontUnit = this.Font;
        }

        /// <summary>
        /// Pixel-width of the color bar
        /// </summary>
        [Description("Pixel-width of the color bar"), Category("ColorSpectrumLegend"), DefaultValue(8)]
        public int ColorbarWidth
        {
            // This value is used in drawing as the width of the bar rectangle.
            get { return _MarginIncludingTicks; }
            // The notification name matches the property name, so binding by property name
            // receives it.
            set { if (_MarginIncludingTicks != value) { _MarginIncludingTicks = value; Invalidate(); OnPropertyChanged("ColorbarWidth"); } }
        }



        /// <summary>
        /// Color of text and axis-ticks
        /// </summary>
        [Category("ColorSpectrumLegend"), Description("Color of text and axis-ticks")]
        public Color TextColor
        {
            get { return _TextColor; }
            set { if (_TextColor != value) { _TextColor = value; Invalidate(); OnPropertyChanged("TextColor"); } }
        }

        /// <summary>
        /// Wird bei Änderungen ausgelöst
        /// </summary>
        /// <param name="name"></param>

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Minimum number of pixels between two labels. If <=0, the number is automatically determined.
        /// </summary>
        [DefaultValue(0), Category("ColorSpectrumLegend"), Description("Minimum number of pixels between two labels. If <=0, the number is automatically determined.")]
        public int MinLabelGap
        {
            get { return _MinLabelGap; }
            set { if (_MinLabelGap != value) { _MinLabelGap = value; Invalidate(); OnPropertyChanged("MinLabelGap"); } }
        }

        /// <summary>
        /// Zeichnet die Farbskala ohne Border.
        /// </summary>
        /// <param name="g">Zeichenfläche</param>
        /// <param name="w">Breite</param>
        /// <param name="h">Höhe</param>
        public void DrawLegend(Graphics g, int w, int h)
        {
            int fontheight_unit = Static.GetStringHeight(Unit, FontUnit);        
            int fontheight_tick = Static.GetStringHeight("x", this.Font);                        
            // The bar height is what is left after the unit line, one tick-label height (half
            // above and half below the bar) and the vertical padding.
            int csl_height = h - fontheight_unit - fontheight_tick - this.Padding.Vertical;
            // Tick values are shifted by Offset, so the labels show MinValue-Offset to
            // MaxValue-Offset.
            AxisTicks mak = new AxisTicks(false, csl_height, ColorSpectrum.MinValue - ColorSpectrum.Offset, ColorSpectrum.MaxValue - ColorSpectrum.Offset, this.Font, "", "", "");
            if (MinLabelGap > 0) { mak.MinLabelGap = MinLabelGap; }
            else if (this.ClientSize.Height < 200) { mak.MinLabelGap = 2;}            
            // The space to the left of the bar holds the label width, 4 pixels of tick and the bar
            // width.
            int xoff = mak.GetLabelSize() + 4 + _MarginIncludingTicks;
            int ldisp = 0;
            // Horizontal shifting happens only when there is spare width; otherwise ldisp stays 0
            // and the bar sits against the right padding.
            if ((w - this.Padding.Horizontal - xoff) > 0)
            {
                switch (_Alignment)
                {
                    // The shift moves the legend leftward: Left shifts by the whole spare width,
                    // Right by 3, and Center by half the spare width plus 1.
                    case Alignment.Left: ldisp = w - this.Padding.Horizontal - xoff; break;
                    case Alignment.Right: ldisp = 3; break;
                    case Alignment.Center: ldisp = (int)Math.Round(0.5f * (w - this.Padding.Horizontal - xoff)) + 1; break;
                }
            }
            Brush brush = new SolidBrush(_TextColor);
            Pen pen = new Pen(_TextColor);
            Rectangle rect = new Rectangle(w - _MarginIncludingTicks - this.Padding.Horizontal - ldisp, this.Padding.Top + fontheight_tick / 2, _MarginIncludingTicks, csl_height);
            // The -90 degree angle makes the gradient run upward, so MinValue is at the bottom.
            // The start and end colors are then replaced by the full blend.
            LinearGradientBrush brush2 = new LinearGradientBrush(rect, ColorSpectrum.GetColor(ColorSpectrum.MinValue), ColorSpectrum.GetColor(ColorSpectrum.MaxValue), -90);
            brush2.InterpolationColors = ColorSpectrum.ColorBlend;
            g.FillRectangle(brush2, rect);
            brush2.Dispose();
            g.DrawRectangle(pen, rect);
            if (Unit != "") g.DrawString(Unit, FontUnit, brush, rect.Right + 1, h - this.Padding.Bottom, Static.StringFormatCenterCenter);
            var ticks = mak.GetTicks();
            //Calculate labels
            int x = rect.Left;
            for (int i = 0; i < ticks.Length; i++)
            {
                // Tick positions are converted back into the spectrum's own units by adding
                // Offset.
                int y = GetRelativeHeight(ticks[i].Value, rect);
                g.DrawLine(pen, x, y, x - 4, y);
                g.DrawString(ticks[i].Label, this.Font, brush, x - 4, y, Static.StringFormatRightCenter);                
            }
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// converts from color-value to location
        /// </summary>
        /// <param name="f"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        private int GetRelativeHeight(float f, Rectangle rect)
        {            
            // Height in pixels measured from the bar bottom: f equal to MinValue minus Offset maps
            // to rect.Bottom, and f equal to MaxValue minus Offset maps to rect.Top.
            return (rect.Bottom - (int)Math.Round(rect.Height * (f - ColorSpectrum.MinValue + ColorSpectrum.Offset) / (ColorSpectrum.MaxValue - ColorSpectrum.MinValue)));
        }

        /// <summary>
        /// Wird bei Paint-Aufruf gerufen, zeichnet alles neu
        /// </summary>
        /// <param name="e">Paket mit Informationen zum Zeichnen</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Without a spectrum nothing is drawn; DrawLegend itself would fail on a null
            // spectrum.
            if ((ColorSpectrum != null))
            {
                if (!DisplayRectangle.IsEmpty)
                {
                    // The drawing is shifted by the scroll position so that content scrolls
                    // together with the control.
                    e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
                    DrawLegend(e.Graphics, this.Width, this.Height);
                }
            }
        }
        /// <summary>
        /// Aufräumen der verwendeten Ressourcen
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_ColorSpectrum != null)
                {
                    _ColorSpectrum.PropertyChanged -= ColorSpectrum_PropertyChanged;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
