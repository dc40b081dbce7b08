using ProcessorArrays;
using S4.Core;
using s4lo;
using Signals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Equalizer.Model
{
    /// <summary>
    /// The virtual EQ of a path: its filters and the global gain, delay, polarity and bypass. The
    /// global values live in the wrapped block, which the signal network runs; a change of one is
    /// announced under its name ("GlobalGain", "GlobalDelay", "InvertPolarity", "GlobalBypass"),
    /// and any change, of a filter too, raises Changed.
    /// </summary>
    public class FilterBank : IFrequencyResponse, IChangeNotifier, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private static readonly string typeName = "BRASATRA.GUI.VirtualEQ.Model.FilterBank";

        private static readonly FormatVersion typeVersion = new FormatVersion(1, 0);

        private readonly ObjectId id = new ObjectId();

        private readonly ObservableCollection<IEqFilter> filters = new ObservableCollection<IEqFilter>();

        private FilterBankProcessor processor;

        private FilterBank()
        {
            filters.CollectionChanged += OnFiltersChanged;
        }

        public FilterBank(FilterBankProcessor processor) : this()
        {
            this.processor = processor;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action Changed;

        public IProcessor UnderlyingProcessor
        {
            get
            {
                return processor;
            }
        }

        public IFrequencyFilter Response
        {
            get
            {
                return processor;
            }
        }

        /// <summary>
        /// The bank's response (filters, gain, delay and polarity together) at the band centres of
        /// the default third-octave scale.
        /// </summary>
        public s3.FrequencyResponse ToTransferFunction()
        {
            s3.SampledScale axis = s3.LogScaleFactory.CreateDefault();
            double[] frequencies = axis.GetCenterFrequencies();
            double[] magnitudes = new double[frequencies.Length];
            double[] phases = new double[frequencies.Length];
            for (int i = 0; i < frequencies.Length; i++)
            {
                s3.Complex response = processor.ResponseAt(frequencies[i]);
                magnitudes[i] = 20.0 * Math.Log10(response.Magnitude);
                phases[i] = response.Phase;
            }
            s3.FrequencyResponse result = new s3.FrequencyResponse(axis);
            result.Set(axis, magnitudes, phases, 0.0);
            return result;
        }

        public double MagnitudeDb(double frequency)
        {
            return 20.0 * Math.Log10(processor.ResponseAt(frequency).Magnitude);
        }

        public double MagnitudeDbRounded(double frequency, int digits)
        {
            return Math.Round(MagnitudeDb(frequency), digits);
        }

        public IList<IEqFilter> Filters
        {
            get
            {
                return filters;
            }
        }

        public DecibelGain Gain
        {
            get
            {
                return processor.Gain;
            }
            set
            {
                if (processor.Gain.Decibels != value.Decibels)
                {
                    processor.Gain = value;
                    OnPropertyChanged("GlobalGain");
                }
            }
        }

        /// <summary>
        /// The delay in seconds.
        /// </summary>
        public double Delay
        {
            get
            {
                return processor.Delay;
            }
            set
            {
                if (processor.Delay != value)
                {
                    processor.Delay = value;
                    OnPropertyChanged("GlobalDelay");
                }
            }
        }

        public bool IsPolarityInverted
        {
            get
            {
                return processor.IsInverted;
            }
            set
            {
                if (processor.IsInverted != value)
                {
                    processor.IsInverted = value;
                    OnPropertyChanged("InvertPolarity");
                }
            }
        }

        public bool IsBypassed
        {
            get
            {
                return processor.IsBypassed;
            }
            set
            {
                if (processor.IsBypassed != value)
                {
                    processor.IsBypassed = value;
                    OnPropertyChanged("GlobalBypass");
                }
            }
        }

        /// <summary>
        /// Filters added are watched, removed ones let go (Clear lets go of none: OnFilterChanged
        /// skips those no longer held).
        /// </summary>
        private void OnFiltersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (IEqFilter filter in e.OldItems)
                {
                    filter.PropertyChanged -= OnFilterChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (IEqFilter filter in e.NewItems)
                {
                    filter.PropertyChanged += OnFilterChanged;
                }
            }
            UpdateProcessor();
        }

        private void OnFilterChanged(object sender, PropertyChangedEventArgs e)
        {
            if (filters.Contains((IEqFilter)sender))
            {
                UpdateProcessor();
            }
        }

        /// <summary>
        /// Hands the block the responses of the filters that are not bypassed.
        /// </summary>
        private void UpdateProcessor()
        {
            processor.Filters = filters.Where(filter => !filter.Bypass).Select(filter => filter.Response).ToList();
            Changed?.Invoke();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Changed?.Invoke();
        }

        public ObjectId Id
        {
            get
            {
                return id;
            }
        }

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
        /// The block (with the global values) first, then the filters, each under the key that Save
        /// writes. Loading raises no PropertyChanged.
        /// </summary>
        public void Load(IDataStore storage, KeyPath prefix, LoadState context)
        {
            processor = (FilterBankProcessor)ColorServices.Read(storage, prefix + "_processor", context);
            filters.Clear();
            ColorServices.Read(filters, storage, prefix + "_filters", context);
        }

        public void Save(IDataStore storage, KeyPath prefix, SaveState context)
        {
            ColorServices.Write(processor, storage, prefix + "_processor", context);
            ColorServices.Write<IEqFilter>(filters, storage, prefix + "_filters", context);
        }

        internal static void RegisterType()
        {
            ColorServices.Register(typeName, typeVersion, () => new FilterBank());
        }
    }
}
