using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Charting
{
    /// <summary>
    /// An object, that represents a ColorSpectrum, i.e. a Range of positions and a ColorBlend.
    /// </summary>
    [DefaultProperty("MaxValue"), DefaultEvent("PropertyChanged")]
    public class ColorSpectrum: System.ComponentModel.Component, INotifyPropertyChanged
    {
        /// <summary>
        /// The color blend representing the ColorSpectrum. Its colors are in range [0,1]
        /// </summary>
        private ColorBlend _ColorBlend;
        /// <summary>
        /// Is true, if the colors of the ColorBlend are inverted
        /// </summary>
        private bool _ColorsInverted;
        /// <summary>
        /// Minimum value in real units that is represented in the colorspectrum
        /// </summary>
        private float _MinValue;
        /// <summary>
        /// Maximum value in real units that is represented in the colorspectrum
        /// </summary>
        private float _MaxValue = 100.0f;
        /// <summary>
        /// Offset in real units for displays.
        /// </summary>
        private float _Offset;

        public object UserData;

        /// <summary>
        /// The colors used for the default colorblend
        /// </summary>
        public static Color[] DefaultColors = new Color[] { Color.FromArgb(0, 0, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 255, 255), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(128, 0, 0) };

        /// <summary>
        /// The positions used for the default colorblend
        /// </summary>
        public static float[] DefaultPositions = new float[] { 0, (float)0.2, (float)0.4, (float)0.6, (float)0.8, 1 };
        public static Color FallbackColor = Color.FromArgb(33, 255, 33);

        /// <summary>
        /// Needed for the componentdesigner
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Informiert darüber, dass sich Properties dieser Klasse geändert haben
        /// </summary>
        [Description("Informiert über Änderungen an den Properties dieser Klasse"), Category("ColorSpectrum")]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Initialisiert eine neue Instanz der ColorSpectrum-Klasse.
        /// </summary>
        public ColorSpectrum()
        {
            //  This call is required by the Windows.Forms Component Designer.
            ResetColors(false);
            InitializeComponent();
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der ColorSpectrum-Klasse mit dem angegebenen Container.
        /// </summary>
        /// <param name="container"></param>
        public ColorSpectrum(System.ComponentModel.IContainer container)
            : this()
        {
            ///
            /// Erforderlich für die Unterstützung des Windows.Forms-Komponenten-Designers.
            ///
            container.Add(this);
            InitializeComponent();
        }
        /// <summary>
        /// Reset the ColorBlend to the default colors
        /// </summary>
        public void ResetColors(bool invert)
        {
            // The non-inverted branch gives the blend copies of the static DefaultPositions and
            // DefaultColors arrays, so editing the blend's arrays in place leaves the defaults as
            // they are for every later reset.
            if (!invert)
            {
                _ColorBlend = new ColorBlend(DefaultPositions.Length);
                _ColorBlend.Positions = (float[])DefaultPositions.Clone();
                _ColorBlend.Colors = (Color[])DefaultColors.Clone();
            }
            else
            {
                // The inverted branch keeps four colors, dropping the first and last defaults, and
                // spaces them evenly: with six defaults the positions are 0, 1/3, 2/3 and 1,
                // taking colors 1 to 4.
                _ColorBlend = new ColorBlend(DefaultPositions.Length - 2);
                for (int i = 0; i < DefaultPositions.Length - 2; i++)
                {
                    _ColorBlend.Positions[i] = (i * 1.0f) / (DefaultPositions.Length - 3);
                    _ColorBlend.Colors[i] = DefaultColors[i + 1];
                }
            }
            // The flag is cleared here even when invert is true, so ColorsInverted reports false
            // right after a reset with invert set; the next assignment of true reverses the
            // reduced blend.
            _ColorsInverted = false;
            RaisePropertyChanged("ResetToDefaultColors");
        }
        /// <summary>
        /// Reverses the colors in the color blend.
        /// </summary>
        public bool ColorsInverted
        {
            get { return _ColorsInverted; }
            // Only the colors are reversed; positions stay in their original order, so uneven
            // spacing is kept in place instead of mirrored. Setting the flag back to false
            // reverses again and restores the original order.
            set { if (_ColorsInverted != value) { _ColorsInverted = value; ColorBlend inverted = new ColorBlend(_ColorBlend.Colors.Length); for (int j = _ColorBlend.Colors.Length - 1; j >= 0; j--) { inverted.Positions[j] = _ColorBlend.Positions[j]; inverted.Colors[_ColorBlend.Colors.Length - j - 1] = _ColorBlend.Colors[j]; } _ColorBlend = inverted; RaisePropertyChanged("ColorsInverted"); } }
        }


        /// <summary>
        /// copies the properties to another ColorSpectrum.
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(ColorSpectrum target)
        {
            // The fields are written directly, so the target raises no MinValue or MaxValue
            // change, although setting Offset through its property can raise one.
            target._MinValue = this._MinValue;
            target._MaxValue = this._MaxValue;
            target.UserData = this.UserData;
            target.Offset = this._Offset;
            target._ColorsInverted = ColorsInverted;
            target._ExtendMinimum = this._ExtendMinimum;
            // The arrays are assigned by reference into the target's existing blend, so both
            // spectra then share the same Colors and Positions arrays.
            target._ColorBlend.Colors = this._ColorBlend.Colors;
            target._ColorBlend.Positions = this._ColorBlend.Positions;
        }

        /// <summary>
        /// Minimum value in real units represented by this ColorSpectrum. Must be smaller than MaxValue.
        /// </summary>
        [Description("Minimum value in real units represented by this ColorSpectrum. Must be smaller than MaxValue."), DefaultValue(0.0f), Category("ColorSpectrum")]
        public float MinValue
        {
            get { return _MinValue; }
            set { if (_MinValue != value) { _MinValue = value; RaisePropertyChanged("MinValue"); } }
        }
        /// <summary>
        /// Whether the spectrum's range was extended below MinValue. CopyTo passes it on.
        /// </summary>
        [Description("Whether the spectrum's range was extended below MinValue."), DefaultValue(false), Category("ColorSpectrum")]
        public bool ExtendMinimum
        {
            get { return _ExtendMinimum; }
            set { if (_ExtendMinimum != value) { _ExtendMinimum = value; RaisePropertyChanged("ExtendMinimum"); } }
        }
        private bool _ExtendMinimum;
        /// <summary>
        /// Offset, that is substracted from the values when showing a ColorLegend. Internally not used in ColorSpectrum.
        /// </summary>
        [Description("Offset, that is substracted from the values when showing a ColorLegend. Internally not used in ColorSpectrum."), Category("ColorSpectrum"), DefaultValue(0.0f)]
        public float Offset
        {
            get { return _Offset; }
            set { if (_Offset != value) { _Offset = value; RaisePropertyChanged("Offset"); } }
        }


        /// <summary>
        /// Maximum value in real units represented by this ColorSpectrum. Must be larger than MinValue
        /// </summary>
        [Description("Maximum value in real units represented by this ColorSpectrum. Must be larger than MinValue"), DefaultValue(100.0f), Category("ColorSpectrum")]
        public float MaxValue
        {
            get { return _MaxValue; }
            set { if (_MaxValue != value) { _MaxValue = value; RaisePropertyChanged("MaxValue"); } }
        }

        /// <summary>
        /// Sets the two parameters of the ColorSpectrum.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetRange(float min, float max)
        {

            // A single "MinMaxValue" notification is raised instead of separate MinValue and
            // MaxValue ones, so listeners that filter on property names must handle this name too.
            if (_MinValue != min || _MaxValue != max)
            {
                _MinValue = min; _MaxValue = max;
                RaisePropertyChanged("MinMaxValue");
            }
        }

        /// <summary>
        /// The internal ColorBlend, representing the ColorSpectrum.
        /// </summary>
        [Browsable(false)]
        public ColorBlend ColorBlend
        {
            get { return _ColorBlend; }
            // Assigning a new blend resets the inverted flag, because the given blend is taken as
            // the non-inverted order.
            set { if (_ColorBlend != value) { _ColorBlend = value; _ColorsInverted = false; RaisePropertyChanged("ColorBlend"); } }
        }

        /// <summary>
        /// Calculates the color triple (0..255) for a given value in the ColorSpectrums range (MinValue .. MaxValue)
        /// </summary>
        /// <param name="val">Value to get the color for.</param>
        /// <returns>array of integers with the colors for red, green and blue components (0..255), resp.</returns>
        public int[] GetColorComponents(float val)
        {
            // The range must be strictly increasing; an equal or reversed range throws instead of
            // dividing by zero or by a negative width.
            if (MinValue >= MaxValue) throw new ArgumentException("ColorSpectrum.MinValue must be smaller than ColorSpectrum.MaxValue");
            // The value is normalized to [0,1]; with MinValue 0 and MaxValue 100, a value of 25
            // gives 0.25.
            float realval = (val - MinValue) / (MaxValue - MinValue);
            // Values at or above the top, and NaN, get the last color. NaN is caught by Equals
            // here because NaN == NaN would be false.
            if (realval >= 1 || realval.Equals(float.NaN) || realval.Equals(float.PositiveInfinity))
            {
                Color col = _ColorBlend.Colors[_ColorBlend.Colors.Length - 1];
                return new int[] { col.R, col.G, col.B };
            }
            if ((realval <= 0) || realval.Equals(float.NegativeInfinity))
            {
                Color col = _ColorBlend.Colors[0];
                return new int[] { col.R, col.G, col.B };
            }

            // These defaults give a full 0..1 segment when no position reaches realval, so
            // interpolation still runs between the first and last colors.
            float pos1 = 0.0f, pos2 = 1.0f;
            Color col1 = _ColorBlend.Colors[0], col2 = _ColorBlend.Colors[_ColorBlend.Colors.Length - 1];

            // This scan needs Positions sorted ascending. It stops at the first position at or
            // above realval; the segment is bounded by that position and the previous one.
            for (int i = 0; i < _ColorBlend.Positions.Length; i++)
            {
                if (_ColorBlend.Positions[i] >= realval) { pos2 = _ColorBlend.Positions[i]; col2 = _ColorBlend.Colors[i]; break; }
                pos1 = _ColorBlend.Positions[i]; col1 = _ColorBlend.Colors[i];

            }
            // An empty Color, such as an unset array entry, falls back to a neighbour so that
            // ToArgb does not give black.
            if (col1.IsEmpty) col1 = _ColorBlend.Colors[0];
            if (col2.IsEmpty) col2 = col1;

            // The value is rescaled within its segment: with positions 0.2 and 0.4, a realval of
            // 0.3 becomes 0.5.
            realval = (realval - pos1) / (pos2 - pos1);
            int color1 = col1.ToArgb() & 0xFFFFFF;
            int color2 = col2.ToArgb() & 0xFFFFFF;
            int color1r = (color1 >> 16) & 0xFF;
            int color1g = (color1 >> 8) & 0xFF;
            int color1b = (color1 >> 0) & 0xFF;
            int color2r = (color2 >> 16) & 0xFF;
            int color2g = (color2 >> 8) & 0xFF;
            int color2b = (color2 >> 0) & 0xFF;
            // Each channel is interpolated linearly and floored: from 0 to 255 at 0.5 gives 127.
            int r = color1r + (int)Math.Floor((color2r - color1r) * realval);
            int g = color1g + (int)Math.Floor((color2g - color1g) * realval);
            int b = color1b + (int)Math.Floor((color2b - color1b) * realval);

            try { return new int[] { r, g, b }; }
            catch { int d = Math.Abs(r % 256); int e = Math.Abs(g % 256); int f = Math.Abs(b % 256); return new int[] { d, e, f }; }
        }
        /// <summary>
        /// The result is packed as 0xRRGGBB with no alpha byte, so 255,0,0 becomes 16711680.
        /// </summary>
        public uint GetRgb(float val) { int[] colors = GetColorComponents(val); return (uint)(colors[0] * 65536 + colors[1] * 256 + colors[2]); }
        public Color GetColor(float val) { int[] colors = GetColorComponents(val); return Color.FromArgb(colors[0], colors[1], colors[2]); }

        /// <summary>
        /// Wird bei Änderung von Properties dieser Klasse aufgerufen, löst Event PropertyChanged aus
        /// </summary>
        /// <param name="name"></param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Korrekt so.")]
        public void RaisePropertyChanged(string name)
        {
            // The handler is raised only when subscribers exist; with none, the change is silent.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Aufräumen der verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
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
        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
        /// <summary>
        /// Die Positionen und Farben der DefaultColors.
        /// </summary>
        static ColorSpectrum()
        {
            // The static constructor sets the same arrays again, replacing the instances built by
            // the field initializers.
            ColorSpectrum.DefaultPositions = new float[] { 0, (float)0.2, (float)0.4, (float)0.6, (float)0.8, 1 };
            ColorSpectrum.DefaultColors = new Color[] { Color.FromArgb(0, 0, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 255, 255), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(128, 0, 0) };
            ColorSpectrum.FallbackColor = Color.FromArgb(33, 255, 33);

        }
    }
}
