/*
 * Wraps a peaking biquad as an editable equalizer band. Frequency, Gain and QFactor pass through
 * to the biquad after clamping, and Frequency and Gain are also rounded. Colors, label and the
 * Bypass, Solo, Active and Selected flags live in fields and raise PropertyChanged only when they
 * change. Slope settings don't apply and are ignored. Load and Save share key suffixes under one
 * path, and RegisterType gives the serialization service a factory for creating instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

namespace Equalizer.Model
{
    public class PeakSymFilter : IEqFilter, IFrequencyResponse, s4gvg.jxlq, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
    {
        public PeakSymFilter()
        {
        }

        static readonly string MempoolClassId = "BRASATRA.GUI.VirtualEQ.Model.PeakSymFilter";
        static readonly s4lo.FormatVersion MempoolClassVersion = new s4lo.FormatVersion(1, 0);

        /// <summary>
        /// Created for each instance and neither saved nor loaded, so a loaded band gets a fresh
        /// Id.
        /// </summary>
        readonly s4co.ObjectId _Id = new s4co.ObjectId();
        /// <summary>
        /// Load and Save persist this list, but the SlopeList property never exposes it.
        /// </summary>
        readonly List<double> _SlopeList = new List<double>();
        s4si.PeakBiquad _filter = new s4si.PeakBiquad();
        /// <summary>
        /// A new band starts with Active false from this initializer, whereas Load gives Active
        /// true as its fallback.
        /// </summary>
        bool _Active = default(bool);
        bool _Bypass = default(bool);
        bool _Solo = default(bool);
        bool _Selected;
        string _ThemeColor = default(string);
        string _ShortLabel = default(string);
        string _ThemeColorDark = default(string);

        /// <summary>
        /// Bounds the QFactor setter enforces. Q is never rounded.
        /// </summary>
        const double kMaxQFactor = 10.0;

        const double kMinQFactor = 0.1;

        /// <summary>
        /// Suffixes appended to the path in Load and Save. Both must use identical suffixes for a
        /// value to round-trip.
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

        public s4si.IFrequencyFilter Response { get { return _filter; } }

        /// <summary>
        /// Takes 20·log10 of the magnitude of the biquad's complex response. A magnitude of 1 gives
        /// 0 dB, 10 gives 20 dB, and 0 gives negative infinity.
        /// </summary>
        public double MagnitudeDb(double frequency)
        {
            return 20.0 * Math.Log10(_filter.ResponseAt(frequency).Magnitude);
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
        /// Built by appending the suffix to ThemeColor, so it raises no event of its own. A null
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
            get { return s4gvg.FilterType.Peaking; }
        }

        public double Frequency
        {
            get { return _filter.Frequency; }
            set
            {
                // The change is tested on the raw value, before clamping to 22..22400 Hz and
                // rounding to four decimals. At 22400, assigning 50000 still stores 22400 and
                // raises Frequency.
                bool изменилась = _filter.Frequency != value;
                value = value < 22 ? 22 : value > 22400 ? 22400 : value;
                value = Math.Round(value, 4);
                if (изменилась)
                {
                    _filter.Frequency = value;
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
            get { return _filter.Gain.Decibels; }
            set
            {
                // Follows the same pattern with -30..30 dB and two decimals: 5.678 is stored as
                // 5.68, and assigning 40 at 30 dB re-stores 30 and raises Gain.
                bool изменилась = _filter.Gain.Decibels != value;
                value = value < -30 ? -30 : value > 30 ? 30 : value;
                value = Math.Round(value, 2);
                if (изменилась)
                {
                    _filter.Gain = new s4si.DecibelGain(value);
                    NotifyPropertyChanged("Gain");
                }
            }
        }

        /// <summary>
        /// This band has no slope. SlopeList returns null and SlopeIndex returns 0, and both
        /// setters drop the value.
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
            get { return 0; }
            set { }
        }

        public bool HasQFactor
        { get { return true; } }

        public double QFactor
        {
            get { return _filter.Q; }
            set
            {
                // Unlike Frequency and Gain, the value is clamped to 0.1..10 before the
                // comparison, and a clamped value always counts as a change. With Q at 10,
                // assigning 25 re-stores 10 and raises QFactor, while assigning 10 raises nothing.
                bool изменилась = false;
                if (value > kMaxQFactor)
                {
                    value = kMaxQFactor;
                    изменилась = true; 
                }
                if (value < kMinQFactor)
                {
                    value = kMinQFactor;
                    изменилась = true;
                }
                if (_filter.Q != value || изменилась)
                {
                    _filter.Q = value;
                    NotifyPropertyChanged("QFactor");
                }
            }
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
        /// Raises only a Gain notification with no state change, prompting listeners bound to Gain
        /// to re-read it.
        /// </summary>
        public void Refresh()
        {
            NotifyPropertyChanged("Gain");
        }

        #region --- Mempool ---
        
        /// <summary>
        /// Assigns fields directly, so no PropertyChanged fires. Strings fall back to empty, flags
        /// fall back to false, and Active falls back to true.
        /// </summary>
        public void Load(s4lo.IDataStore pool, s4lo.KeyPath path, s4lo.LoadState context)
        {
            pool.Read(path + kThemeColor, out _ThemeColor, "");
            pool.Read(path + kThemeColorDark, out _ThemeColorDark, "");
            pool.Read(path + kShortLabel, out _ShortLabel, "");
            // Passed without out because the field is readonly, so the call can only act on the
            // existing list.
            pool.Read(path + kSlopeList, _SlopeList, new List<double>());
            pool.Read(path + kBypass, out _Bypass, false);
            pool.Read(path + kSolo, out _Solo, false);
            pool.Read(path + kActive, out _Active, true);
            pool.Read(path + kSelected, out _Selected, false);
            // Runs after every field above is already overwritten. The literal key equals kChild1,
            // and if the stored object is not a PeakBiquad the cast throws.
            _filter = (s4si.PeakBiquad)s4lo.ColorServices.Read(pool, path + "_filter", context);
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
        /// Mirrors Load's keys, with the biquad written by the serialization service. The Id is not
        /// persisted.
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
        /// service can create an empty PeakSymFilter for that name.
        /// </summary>
        internal static void RegisterType()
        {
            s4lo.ColorServices.Register(MempoolClassId, MempoolClassVersion, CreateInstance);
        }

        private static s4lo.IPersistable CreateInstance()
        {
            return new PeakSymFilter();
        }

        #endregion

        /// <summary>
        /// Copies the delegate to a local so that a handler removed on another thread between the
        /// check and the call cannot cause a null reference.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
