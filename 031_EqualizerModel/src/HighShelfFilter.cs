/*
 * Models a high-shelf equalizer band around a HighShelfBiquad that holds the frequency and gain.
 * Setters clamp and round the value, write it to the biquad and raise PropertyChanged. Flag and
 * label properties raise the event only when the value really changes. Save and Load store each
 * field under the given prefix plus a fixed suffix and hand the biquad to ColorServices. Register
 * adds a factory keyed by typeName and typeVersion.
 */
using S4.Core;
using s4gvg;
using s4lo;
using Signals;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Equalizer.Model
{
    public class HighShelfFilter : IEqFilter, IFrequencyResponse, jxlq, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private bool active;

        private bool bypass;

        private bool selected;

        private string shortLabel;

        private bool solo;

        private string themeColor;

        private string themeColorDark;

        /// <summary>
        /// Exposes the same biquad instance that Frequency and Gain change, so the response it
        /// reports follows those edits.
        /// </summary>
        public IFrequencyFilter Response
        {
            get
            {
                return filter;
            }
        }

        /// <summary>
        /// Converts the biquad's linear response magnitude at the given frequency to decibels. A
        /// magnitude of 2 gives about 6.02 dB, 1 gives 0 dB, and 0 gives negative infinity.
        /// </summary>
        public double MagnitudeDb(double frequency)
        {
            return 20.0 * Math.Log10(((BiquadFilter)filter).ResponseAt(frequency).Magnitude);
        }

        /// <summary>
        /// Rounds the decibel value, so with digits 1 a result of 6.0206 becomes 6.0.
        /// </summary>
        public double MagnitudeDbRounded(double frequency, int digits)
        {
            return Math.Round(MagnitudeDb(frequency), digits);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ThemeColor
        {
            get
            {
                return themeColor;
            }
            set
            {
                if (themeColor != value)
                {
                    themeColor = value;
                    OnPropertyChanged("ThemeColor");
                }
            }
        }

        public string ThemeColorDark
        {
            get
            {
                return themeColorDark;
            }
            set
            {
                if (themeColorDark != value)
                {
                    themeColorDark = value;
                    OnPropertyChanged("ThemeColorDark");
                }
            }
        }

        /// <summary>
        /// Derived by appending a suffix to ThemeColor, so "Blue" gives "BlueAlpha". It raises no
        /// notification of its own when ThemeColor changes.
        /// </summary>
        public string ThemeColorAlpha
        {
            get
            {
                return ThemeColor + "Alpha";
            }
        }

        public string ShortLabel
        {
            get
            {
                return shortLabel;
            }
            set
            {
                if (shortLabel != value)
                {
                    shortLabel = value;
                    OnPropertyChanged("ShortLabel");
                }
            }
        }

        /// <summary>
        /// Fixed for this class. Slope, Q and link settings below are also fixed.
        /// </summary>
        public FilterType Kind
        {
            get
            {
                return FilterType.HighShelf;
            }
        }

        public double Frequency
        {
            get
            {
                return ((BiquadFilter)filter).Frequency;
            }
            set
            {
                // The comparison uses the requested value before clamping. With a stored 22400, a
                // request of 30000 still counts as a change, writes 22400 again and raises
                // Frequency.
                bool changed = !(((BiquadFilter)filter).Frequency == value);
                // Clamps the frequency to the range 22 to 22400 Hz, so 10 becomes 22.
                value = ((value < 22.0) ? 22.0 : ((value > 22400.0) ? 22400.0 : value));
                value = Math.Round(value, 4);
                if (changed)
                {
                    ((BiquadFilter)filter).Frequency = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        public bool IsFrequencyEditable
        {
            get
            {
                return true;
            }
        }

        public bool HasGain
        {
            get
            {
                return true;
            }
        }

        public double Gain
        {
            get
            {
                return ((BiquadFilter)filter).Gain.Decibels;
            }
            set
            {
                // As with Frequency, the change test runs before the clamp and rounding.
                bool changed = !(((BiquadFilter)filter).Gain.Decibels == value);
                // Limits gain to plus or minus 30 dB and then rounds it to two decimals. For
                // example, 45 becomes 30 and 3.14159 becomes 3.14.
                value = ((value < -30.0) ? (-30.0) : ((value > 30.0) ? 30.0 : value));
                value = Math.Round(value, 2);
                if (changed)
                {
                    ((BiquadFilter)filter).Gain = new DecibelGain(value);
                    OnPropertyChanged("Gain");
                }
            }
        }

        public bool HasSlope
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always null; HasSlope is false, so callers should check it before listing.
        /// </summary>
        public IEnumerable<double> SlopeList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always reads 0, and assignments are discarded.
        /// </summary>
        public int SlopeIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public bool IsLinked
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always reads 1.0, and assignments are discarded, so Q cannot be edited on this band.
        /// </summary>
        public double QFactor
        {
            get
            {
                return 1.0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Bypass, Solo, Active and Selected each compare before storing, so setting the current
        /// value raises nothing.
        /// </summary>
        public bool Bypass
        {
            get
            {
                return bypass;
            }
            set
            {
                if (bypass != value)
                {
                    bypass = value;
                    OnPropertyChanged("Bypass");
                }
            }
        }

        public bool Solo
        {
            get
            {
                return solo;
            }
            set
            {
                if (solo != value)
                {
                    solo = value;
                    OnPropertyChanged("Solo");
                }
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if (active != value)
                {
                    active = value;
                    OnPropertyChanged("Active");
                }
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    OnPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Raises Gain without changing the value, which makes listeners read it again.
        /// </summary>
        public void RaiseGainChanged()
        {
            OnPropertyChanged("Gain");
        }

        /// <summary>
        /// Key suffixes must match Save. Missing keys fall back to the defaults given, so
        /// Active starts true. Loading raises no notifications.
        /// </summary>
        public void Load(IDataStore storage, KeyPath prefix, LoadState context)
        {
            storage.Read(prefix + "_themeColor", out themeColor, "");
            storage.Read(prefix + "_themeColorDark", out themeColorDark, "");
            storage.Read(prefix + "_shortLabel", out shortLabel, "");
            // Fills the existing readonly list in place rather than assigning a new one.
            storage.Read(prefix + "_slopeList", slopeList, new List<double>());
            storage.Read(prefix + "_bypass", out bypass, false);
            storage.Read(prefix + "_solo", out solo, false);
            storage.Read(prefix + "_active", out active, true);
            storage.Read(prefix + "_selected", out selected, false);
            // Replaces the biquad with the object read back from storage. If that object is not a
            // HighShelfBiquad, the cast throws InvalidCastException.
            filter = (HighShelfBiquad)(object)ColorServices.Read(storage, prefix + "_filter", context);
        }

        public ObjectId Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// The same string is reported as SerializationName and used as the key in Register, so
        /// both stay in step.
        /// </summary>
        private static readonly string typeName = "BRASATRA.GUI.VirtualEQ.Model.HighShelfFilter";

        private static readonly FormatVersion typeVersion = new FormatVersion(1, 0);

        /// <summary>
        /// A new identity is made for each instance. Neither Save nor Load touches it, so a loaded
        /// filter gets a fresh one.
        /// </summary>
        private readonly ObjectId id = new ObjectId();

        private readonly List<double> slopeList = new List<double>();

        /// <summary>
        /// Starts as a default biquad until Load replaces it.
        /// </summary>
        private HighShelfBiquad filter = new HighShelfBiquad();

        public string SerializationName
        {
            get
            {
                return typeName;
            }
        }

        public FormatVersion Descriptor
        {
            get
            {
                return typeVersion;
            }
        }

        /// <summary>
        /// Each field is written under the same prefix-based key that Load reads.
        /// </summary>
        public void Save(IDataStore storage, KeyPath prefix, SaveState context)
        {
            storage.Write(prefix + "_themeColor", themeColor);
            storage.Write(prefix + "_themeColorDark", themeColorDark);
            storage.Write(prefix + "_shortLabel", shortLabel);
            storage.Write(prefix + "_slopeList", slopeList);
            storage.Write(prefix + "_bypass", bypass);
            storage.Write(prefix + "_solo", solo);
            storage.Write(prefix + "_active", active);
            storage.Write(prefix + "_selected", selected);
            // The biquad is stored under the "_filter" suffix, the same key Load reads back
            // through ColorServices.
            ColorServices.Write((IColorWriter)filter, storage, prefix + "_filter", context);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        internal static void Register()
        {
            // The factory makes a filter with default fields and a new biquad. Load then fills it
            // from storage.
            ColorServices.Register(typeName, typeVersion, () => new HighShelfFilter());
        }
    }
}
