namespace Signals
{
    /// <summary>
    /// A transfer function that holds one real gain per band of a filter grid (a band-filtered level
    /// spectrum, phases dropped). The calculation hands it on as a transfer function, and its
    /// readers cast it back.
    /// </summary>
    public class FilteredSpectrum : TransferFunction
    {
        public FilteredSpectrum(SignalContext bands) : base(bands)
        {
        }

        public FilteredSpectrum(FilteredSpectrum source) : base(source)
        {
        }

        public SignalContext Frequencies => Context;

        public new GainValue this[int index]
        {
            get { return new GainValue(base[index].Real); }
            set { base[index] = value.Value; }
        }
    }
}
