using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// A filter's response: one complex factor per frequency of its grid.
    /// </summary>
    public class TransferFunction : ComplexSignal, IColorWriter
    {
        private const string FrequenciesKey = "F";
        private const string RealKey = "R";
        private const string ImaginaryKey = "I";

        private TransferFunction() : base(0)
        {
        }

        public TransferFunction(SignalContext context) : base(context)
        {
        }

        /// <summary>
        /// One value per frequency of the grid, in order (002's default output filter).
        /// </summary>
        public TransferFunction(SignalContext context, IEnumerable<Complex> values) : base(context)
        {
            var i = 0;
            foreach (var value in values)
            {
                this[i++] = value;
            }
        }

        public TransferFunction(TransferFunction source) : base(0)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// Magnitude and unwrapped phase: each phase step is taken as the one of its turns nearest to
        /// zero. The error is how far the largest step goes past a quarter turn (0 when none does),
        /// where the grid is too coarse to tell the turns apart.
        /// </summary>
        public Spectrum Unwrap(out double unwrapError)
        {
            var spectrum = new Spectrum(Context);
            unwrapError = 0.0;
            var phase = 0.0;
            for (var i = 0; i < Length; i++)
            {
                if (i == 0)
                {
                    phase = this[i].Phase;
                }
                else
                {
                    var step = Math.IEEERemainder(this[i].Phase - this[i - 1].Phase, 2 * Math.PI);
                    unwrapError = Math.Max(unwrapError, Math.Abs(step) - Math.PI / 2);
                    phase += step;
                }
                spectrum[i] = new Phasor(new GainValue(this[i].Magnitude), new Phase(phase));
            }
            return spectrum;
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => SignalTypes.TransferFunctionName;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + FrequenciesKey, out double[] frequencies, new double[0]);
            store.Read(path + RealKey, out double[] real, new double[0]);
            store.Read(path + ImaginaryKey, out double[] imaginary, new double[0]);
            var loaded = new ComplexSignal(new SignalContext(frequencies));
            for (var i = 0; i < frequencies.Length; i++)
            {
                loaded[i] = new Complex(real[i], imaginary[i]);
            }
            CopyFrom(loaded);
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            var indices = Enumerable.Range(0, Length).ToArray();
            store.Write(path + FrequenciesKey, Array.ConvertAll(indices, i => Context[i]));
            store.Write(path + RealKey, Array.ConvertAll(indices, i => this[i].Real));
            store.Write(path + ImaginaryKey, Array.ConvertAll(indices, i => this[i].Imaginary));
        }

        internal static IPersistable Create() => new TransferFunction();
    }
}
