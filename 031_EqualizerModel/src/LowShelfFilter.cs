/*
 * Wraps a low-shelf biquad as an editable equalizer band. Frequency and Gain read from and write
 * into the biquad, while colors, label and the Bypass, Solo, Active and Selected flags live in
 * fields. Every setter that stores a value compares first, so assigning an equal value raises no
 * event. Slope and Q don't apply to this band kind. RegisterType gives the serialization service a
 * factory, and Load and Save share one set of key suffixes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

namespace Equalizer.Model
{
    /// <summary>
    /// Low-shelf band. Frequency and gain are clamped and rounded before storing, each visible
    /// property change raises PropertyChanged, and state is stored in a pool under keys relative to a
    /// path.
    /// </summary>
    public class LowShelfFilter : IEqFilter, IFrequencyResponse, s4gvg.jxlq, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
    {
        public LowShelfFilter()
        {
        }

        static readonly string MempoolClassId = "BRASATRA.GUI.VirtualEQ.Model.LowShelfFilter";
        static readonly s4lo.FormatVersion MempoolClassVersion = new s4lo.FormatVersion(1, 0);

        /// <summary>
        /// Load and Save read and write this list, but the SlopeList property neither returns it
        /// nor changes it.
        /// </summary>
        readonly List<double> _SlopeList = new List<double>();
        /// <summary>
        /// Holds the band's real frequency and gain. Load replaces this instance with the one read
        /// from the pool.
        /// </summary>
        s4si.LowShelfBiquad _filter = new s4si.LowShelfBiquad();

        /// <summary>
        /// Created for each instance and neither saved nor loaded, so a loaded band gets a fresh
        /// Id.
        /// </summary>
        readonly s4co.ObjectId _Id = new s4co.ObjectId();
        
        /// <summary>
        /// Suffixes appended to the path given to Load and Save. Both methods must use the
        /// identical suffix for a value to round-trip.
        /// </summary>
        const string kThemeColor = "_themeColor";
        const string kThemeColorDark = "_themeColorDark";
        const string kShortLabel = "_shortLabel";
        const string kSlopeList = "_slopeList";
        const string kBypass = "_bypass";
        const string kSolo = "_solo";
        const string kActive = "_active";
        const string kSelected = "_selected";
        const string kChild1 = "_filter";

        string _ThemeColor;
        string _ThemeColorDark;
        string _ShortLabel;
        bool _Bypass;
        bool _Solo;
        bool _Active;
        bool _Selected;

        public s4si.IFrequencyFilter Response { get { return _filter; } }

        /// <summary>
        /// Converts the complex response at the frequency to decibels as 20·log10 of its magnitude.
        /// A magnitude of 2 gives about 6.02 dB, 0.5 gives about -6.02 dB, and 0 gives negative
        /// infinity.
        /// </summary>
        public double MagnitudeDb(double frequency)
        {
            return 20.0 * Math.Log10(((s4si.BiquadFilter)_filter).ResponseAt(frequency).Magnitude);
        }

        public double MagnitudeDbRounded(double frequency, int decPlaces)
        {
            return Math.Round(MagnitudeDb(frequency), decPlaces);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ThemeColor
        {
            get { return _ThemeColor; }
            set { if (_ThemeColor != value) { _ThemeColor = value; NotifyPropertyChanged("ThemeColor"); } }
        }

        public string ThemeColorDark
        {
            get { return _ThemeColorDark; }
            set { if (_ThemeColorDark != value) { _ThemeColorDark = value; NotifyPropertyChanged("ThemeColorDark"); } }
        }

        /// <summary>
        /// Derived by appending the suffix to ThemeColor, so it raises no event of its own. A null
        /// ThemeColor yields just "Alpha".
        /// </summary>
        public string ThemeColorAlpha
        {
            get { return ThemeColor + "Alpha"; }
        }

        public string ShortLabel
        {
            get { return _ShortLabel; }
            set { if (_ShortLabel != value) { _ShortLabel = value; NotifyPropertyChanged("ShortLabel"); } }
        }

        public s4gvg.FilterType Kind
        {
            get { return s4gvg.FilterType.LowShelf; }
        }

        public double Frequency
        {
            get { return ((s4si.BiquadFilter)_filter).Frequency; }
            set
            {
                // The change test uses the raw value, before clamping and rounding. With the
                // biquad at 22400, assigning 30000 counts as a change, stores 22400 again and
                // still raises Frequency. Assigning 1000.00001 over 1000 stores 1000 and raises it
                // as well.
                bool изменилась = ((s4si.BiquadFilter)_filter).Frequency != value;
                // Limits the value to 22..22400 Hz and then to four decimals, so 15.3 becomes 22
                // and 440.123456 becomes 440.1235.
                value = value < 22 ? 22 : value > 22400 ? 22400 : value;
                value = Math.Round(value, 4);
                if (изменилась)
                {
                    ((s4si.BiquadFilter)_filter).Frequency = value;
                    NotifyPropertyChanged("Frequency");
                }
            }
        }

        public bool HasFrequency
        {
            get { return true; }
        }

        public bool HasGain
        {
            get { return true; }
        }

        public double Gain
        {
            get { return ((s4si.BiquadFilter)_filter).Gain.Decibels; }
            set
            {
                // As with Frequency, the comparison uses the unclamped value. With the gain at 30
                // dB, assigning 45 stores 30 again and still raises Gain.
                bool изменилась = ((s4si.BiquadFilter)_filter).Gain.Decibels != value;
                // Limits the value to -30..30 dB and two decimals, so -3.456 becomes -3.46. The
                // biquad then receives a new DecibelGain built from it.
                value = value < -30 ? -30 : value > 30 ? 30 : value;
                value = Math.Round(value, 2);
                if (изменилась)
                {
                    ((s4si.BiquadFilter)_filter).Gain = new s4si.DecibelGain(value);
                    NotifyPropertyChanged("Gain");
                }
            }
        }

        /// <summary>
        /// This band kind has no slope or Q. SlopeList returns null, SlopeIndex returns 0 and
        /// QFactor returns 1.0, and their setters discard the value without raising events.
        /// </summary>
        public bool HasSlope
        {
            get { return false; }
        }

        public IEnumerable<double> SlopeList
        {
            get { return null; }
            set { }
        }

        public int SlopeIndex
        {
            get { return 0 ; }
            set { }
        }

        public bool HasQFactor
        { get { return false; } }

        public double QFactor
        {
            get { return 1.0; }
            set { }
        }

        public bool Bypass
        {
            get { return _Bypass; }
            set { if (_Bypass != value) { _Bypass = value; NotifyPropertyChanged("Bypass"); } }
        }

        public bool Solo
        {
            get { return _Solo; }
            set { if (_Solo != value) { _Solo = value; NotifyPropertyChanged("Solo"); } }
        }

        public bool Active
        {
            get { return _Active; }
            set { if (_Active != value) { _Active = value; NotifyPropertyChanged("Active"); } }
        }

        public bool Selected
        {
            get { return _Selected; }
            set { if (_Selected != value) { _Selected = value; NotifyPropertyChanged("Selected"); } }
        }

        /// <summary>
        /// Raises only a Gain notification and changes no state, prompting listeners bound to Gain
        /// to re-read it.
        /// </summary>
        public void Refresh()
        {
            NotifyPropertyChanged("Gain");
        }

        #region --- Mempool ---

        /// <summary>
        /// Fields are assigned directly, so Load raises no PropertyChanged events. Active is given
        /// true as its fallback, while the other flags are given false.
        /// </summary>
        public void Load(s4lo.IDataStore pool, s4lo.KeyPath path, s4lo.LoadState context)
        {
            pool.Read(path + kThemeColor, out _ThemeColor, "");
            pool.Read(path + kThemeColorDark, out _ThemeColorDark, "");
            pool.Read(path + kShortLabel, out _ShortLabel, "");
            // The list goes in without out because the field is readonly, so this call can only
            // act on the existing list instance.
            pool.Read(path + kSlopeList, _SlopeList, new List<double>());
            pool.Read(path + kBypass, out _Bypass, false);
            pool.Read(path + kSolo, out _Solo, false);
            pool.Read(path + kActive, out _Active, true);
            pool.Read(path + kSelected, out _Selected, false);
            // Runs last, after every field above has already been overwritten. The object read
            // under the child key replaces the biquad, and if it is not a LowShelfBiquad the cast
            // throws.
            _filter = (s4si.LowShelfBiquad)s4lo.ColorServices.Read(pool, path + kChild1, context);
        }

        public s4co.ObjectId Id
        {
            get { return _Id; }
        }

        public string SerializationName
        {
            get { return MempoolClassId; }
        }

        public s4lo.FormatVersion Descriptor
        {
            get { return MempoolClassVersion; }
        }

        /// <summary>
        /// Writes the same keys Load reads and hands the biquad to the serialization service under
        /// the child key. The Id is not written.
        /// </summary>
        public void Save(s4lo.IDataStore pool, s4lo.KeyPath path, s4lo.SaveState context)
        {
            pool.Write(path + kThemeColor, _ThemeColor);
            pool.Write(path + kThemeColorDark, _ThemeColorDark);
            pool.Write(path + kShortLabel, _ShortLabel);
            pool.Write(path + kSlopeList, _SlopeList);
            pool.Write(path + kBypass, _Bypass);
            pool.Write(path + kSolo, _Solo);
            pool.Write(path + kActive, _Active);
            pool.Write(path + kSelected, _Selected);
            s4lo.ColorServices.Write(_filter, pool, path + kChild1, context);
        }

        /// <summary>
        /// Pairs the serialization name and version with CreateInstance, so the serialization
        /// service can create an empty LowShelfFilter for that name.
        /// </summary>
        internal static void RegisterType()
        {
            s4lo.ColorServices.Register(MempoolClassId, MempoolClassVersion, CreateInstance);
        }

        private static s4lo.IPersistable CreateInstance()
        {
            return new LowShelfFilter();
        }

        #endregion

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed on another thread between the
        /// null check and the call cannot cause a null reference. With no subscribers, nothing
        /// happens.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
