namespace Signals
{
    /// <summary>
    /// A transfer function that holds one real gain per band of a filter grid (a band-filtered level
    /// spectrum, phases dropped). The calculation makes it from a point's complex transfer function.
    /// </summary>
    public class FilteredSpectrum : TransferFunction
    {
        public FilteredSpectrum(SignalContext bands) : base(bands)
        {
        }

        public FilteredSpectrum(FilteredSpectrum source) : base(source)
        {
        }

        /// <summary>
        /// The level spectrum of a complex transfer function: the magnitude of each of its values.
        /// </summary>
        public FilteredSpectrum(TransferFunction source) : base(source.Context)
        {
            for (var i = 0; i < Length; i++)
            {
                base[i] = source[i].Magnitude;
            }
        }

        public SignalContext Frequencies => Context;

        public new GainValue this[int index]
        {
            get { return new GainValue(base[index].Real); }
            set { base[index] = value.Value; }
        }
    }
}
