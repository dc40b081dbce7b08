using System;
using System.Collections.Generic;
using ProcessorArrays;
using S4.Core;
using s4lo;

namespace Signals
{
    /// <summary>
    /// The virtual EQ's block (031's FilterBank): one input, one output. Its response is the
    /// product of its filters' responses, scaled by the global gain, turned by the global delay
    /// and negated when the polarity is inverted; bypassed, it passes the signal unchanged.
    /// </summary>
    public class FilterBankProcessor : IFrequencyFilter, IProcessor, IColorWriter
    {
        internal const string Name = "BRASATRA.SignalProc.FilterBank";
        private const string GainKey = "G";
        private const string DelayKey = "D";
        private const string InvertedKey = "P";
        private const string BypassKey = "B";
        private List<Output> outputs;
        private List<Input> inputs;

        public FilterBankProcessor()
        {
            outputs = new List<Output> { new Output("VEQ Output") };
            inputs = new List<Input> { new Input("VEQ Input") };
        }

        public DecibelGain Gain { get; set; } = new DecibelGain(0);

        /// <summary>
        /// The delay in seconds.
        /// </summary>
        public double Delay { get; set; }

        public bool IsInverted { get; set; }

        public bool IsBypassed { get; set; }

        /// <summary>
        /// The filters that sound (the bank hands them on; they are not stored here).
        /// </summary>
        public IList<IFrequencyFilter> Filters { get; set; } = new List<IFrequencyFilter>();

        /// <summary>
        /// Magnitude and unwrapped phase at one frequency: each filter's phase adds, the delay turns
        /// by -2π·f·delay, an inverted polarity by π.
        /// </summary>
        public Phasor PhasorAt(double frequency)
        {
            if (IsBypassed)
            {
                return new Phasor(new GainValue(1.0), new Phase(0.0));
            }
            var magnitude = Math.Pow(10.0, Gain.Decibels / 20.0);
            var phase = (IsInverted ? Math.PI : 0.0) - 2.0 * Math.PI * frequency * Delay;
            foreach (var filter in Filters)
            {
                var response = filter.ResponseAt(frequency);
                magnitude *= response.Magnitude;
                phase += response.Phase;
            }
            return new Phasor(new GainValue(magnitude), new Phase(phase));
        }

        public s3.Complex ResponseAt(double frequency)
        {
            var phasor = PhasorAt(frequency);
            var response = new s3.Complex();
            response.SetPolar(phasor.Magnitude.Value, phasor.Phase.Radians);
            return response;
        }

        public IList<Output> OutputPorts => outputs.AsReadOnly();

        public IList<Input> InputPorts => inputs.AsReadOnly();

        public bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            outputSignals[0].CopyFrom(inputSignals[0]);
            var signal = outputSignals[0];
            for (var i = 0; i < signal.Length; i++)
            {
                var phasor = PhasorAt(signal.Context[i]);
                signal[i] *= System.Numerics.Complex.FromPolarCoordinates(phasor.Magnitude.Value, phasor.Phase.Radians);
            }
            return true;
        }

        public bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals)
        {
            for (var i = 0; i < inputSignals[0].Length; i++)
            {
                var phasor = PhasorAt(inputSignals[0].Context[i]);
                var value = inputSignals[0][i];
                outputSignals[0][i] = new Phasor(new GainValue(value.Magnitude.Value * phasor.Magnitude.Value), new Phase(value.Phase.Radians + phasor.Phase.Radians));
            }
            return true;
        }

        public ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled)
        {
            handled = false;
            return new ResponseQuery(double.PositiveInfinity);
        }

        public ObjectId Id { get; } = new ObjectId();

        public string SerializationName => Name;

        public FormatVersion Descriptor => SignalTypes.Version;

        public void Load(IDataStore store, KeyPath path, LoadState state)
        {
            outputs = new List<Output>();
            ColorServices.Read(outputs, store, path + "O", state);
            inputs = new List<Input>();
            ColorServices.Read(inputs, store, path + "I", state);
            store.Read(path + GainKey, out double gain, 0d);
            Gain = new DecibelGain(gain);
            store.Read(path + DelayKey, out double delay, 0d);
            Delay = delay;
            store.Read(path + InvertedKey, out bool inverted, false);
            IsInverted = inverted;
            store.Read(path + BypassKey, out bool bypassed, false);
            IsBypassed = bypassed;
        }

        public void Save(IDataStore store, KeyPath path, SaveState state)
        {
            ColorServices.Write(outputs, store, path + "O", state);
            ColorServices.Write(inputs, store, path + "I", state);
            store.Write(path + GainKey, Gain.Decibels);
            store.Write(path + DelayKey, Delay);
            store.Write(path + InvertedKey, IsInverted);
            store.Write(path + BypassKey, IsBypassed);
        }

        internal static IPersistable Create() => new FilterBankProcessor();
    }
}
