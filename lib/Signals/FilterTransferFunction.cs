using System.Numerics;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A filter's response readable at any frequency (ContinuousFilterProcessor): its spectrum
    /// points, read between them as LinearSpectrumInterpolator does.
    /// </summary>
    public class FilterTransferFunction : IColorWriter
    {
        private const string SpectrumKey = "S";
        private Spectrum spectrum;

        private FilterTransferFunction()
        {
        }

        public FilterTransferFunction(Spectrum spectrum)
        {
            this.spectrum = spectrum;
        }

        public Complex Evaluate(double frequency)
        {
            return new LinearSpectrumInterpolator(spectrum).ComplexAt(frequency);
        }

        public Phasor PhasorAt(double frequency)
        {
            return new LinearSpectrumInterpolator(spectrum).PhasorAt(frequency);
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.FilterTransferFunctionName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            spectrum = (Spectrum)ColorServices.Read(store, path + SpectrumKey, state);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            ColorServices.Write(spectrum, store, path + SpectrumKey, state);
        }

        internal static IPersistable Create() => new FilterTransferFunction();
    }
}
