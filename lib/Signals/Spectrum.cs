using System;
using System.Linq;
using System.Numerics;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A filter's response as magnitude and unwrapped phase per frequency of its grid.
    /// </summary>
    public class Spectrum : SignalVector, IColorWriter
    {
        private const string FrequenciesKey = "F";
        private const string MagnitudesKey = "M";
        private const string PhasesKey = "P";

        private Spectrum() : base(new SignalContext(new double[0]))
        {
        }

        public Spectrum(SignalContext context) : base(context)
        {
        }

        public static explicit operator TransferFunction(Spectrum spectrum)
        {
            var result = new TransferFunction(spectrum.Context);
            for (var i = 0; i < spectrum.Length; i++)
            {
                result[i] = Complex.FromPolarCoordinates(spectrum[i].Magnitude.Value, spectrum[i].Phase.Radians);
            }
            return result;
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.SpectrumName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + FrequenciesKey, out double[] frequencies, new double[0]);
            store.Read(path + MagnitudesKey, out double[] magnitudes, new double[0]);
            store.Read(path + PhasesKey, out double[] phases, new double[0]);
            var loaded = new SignalVector(new SignalContext(frequencies));
            for (var i = 0; i < frequencies.Length; i++)
            {
                loaded[i] = new Phasor(new GainValue(magnitudes[i]), new Phase(phases[i]));
            }
            CopyFrom(loaded);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            var indices = Enumerable.Range(0, Length).ToArray();
            store.Write(path + FrequenciesKey, Array.ConvertAll(indices, i => Context[i]));
            store.Write(path + MagnitudesKey, Array.ConvertAll(indices, i => this[i].Magnitude.Value));
            store.Write(path + PhasesKey, Array.ConvertAll(indices, i => this[i].Phase.Radians));
        }

        internal static IPersistable Create() => new Spectrum();
    }
}
