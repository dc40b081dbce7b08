/*
 * Scales a single complex signal by a gain value and persists its ports and gain through
 * ColorServices. The public constructor builds one input and one output port around the given
 * GainValue. Deserialisation uses the factory registered by RegisterType instead: that factory
 * calls the private constructor, and Load then rebuilds ports and gain. In the shown code, only
 * assigning the Gain property raises Changed, and vector signals are declined.
 */
using System;
using System.Collections.Generic;
using Identifier = S4.Core.ObjectId;
using s4lo;
using Signals;


namespace ProcessorArrays
{
    internal class GainProcessor :  IProcessor,  IColorWriter
    {
        private GainValue gain;
        private List<Output> outputs;
        private List<Input> inputs;

        #region Construction and initialisation

        private const string ProcessorTypeName = "BRASATRA.SignalNetwork.SignalProcessors.Gain";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";
        private const string GainKey = "G";

        public event Action Changed;
         
        /// <summary>
        /// Created fresh for each instance and not written by Save, so a loaded processor gets a
        /// new identifier.
        /// </summary>
        private readonly Identifier identifier = new();

        /// <remarks>
        /// This constructor is only used during deserialisation. It must not be used by user code!
        /// </remarks>
        private GainProcessor()
        {
        }

        public GainProcessor(GainValue gain)
        {
            this.gain = gain;

            outputs = new List<Output>
            {
                new Output("Gain Output")
            };
            inputs = new List<Input>
            {
                new Input("Gain Input")
            };
        }

        #endregion

        public GainValue Gain
        {
            set
            {
                gain = value;
                // Raised after the new value is stored, so handlers that read Gain see the new
                // gain.
                Changed?.Invoke();
            }
            get => gain;
        }

        public IList<Output> OutputPorts => outputs.AsReadOnly();

        public IList<Input> InputPorts => inputs.AsReadOnly();

        public bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            // Expects at least one signal in each list; only the first of each is used, and any
            // further signals are ignored.
            outputSignals[0].CopyFrom(inputSignals[0]);
            outputSignals[0].Multiply(gain.Value);

            return true;
        }

        public bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals)
        {
            // Vector signals are not handled; false is returned without touching outputSignals.
            return false;
        }

        public ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled)
        {
            // The query is reported as unhandled, and the returned value is fixed whatever the
            // input or signal.
            handled = false;
            return new(double.PositiveInfinity);
        }

        public void Load(IDataStore state, KeyPath prefix, LoadState context)
        {
            outputs = new List<Output>();
            ColorServices.Read(outputs, state, prefix + OutputsKey, context);

            inputs = new List<Input>();
            ColorServices.Read(inputs, state, prefix + InputsKey, context);

            // Data whose gain entry reads back as null loads with unity gain 1.0, so the processor
            // always has a gain after Load.
            gain = (GainValue)ColorServices.Read(state, prefix + GainKey, context) ?? new GainValue(1.0);
        }

        public Identifier Id => identifier;

        public string SerializationName => ProcessorTypeName;

        public FormatVersion Descriptor => CurrentVersion;

        private static readonly FormatVersion CurrentVersion = new(1, 0);

        public void Save(IDataStore state, KeyPath prefix, SaveState writer)
        {
            ColorServices.Write(outputs, state, prefix + OutputsKey, writer);

            ColorServices.Write(inputs, state, prefix + InputsKey, writer);
            
            // Uses the same keys Load reads, so a saved processor restores its ports and gain.
            ColorServices.Write(gain, state, prefix + GainKey, writer);
        }

        internal static void RegisterType()
        {
            ColorServices.Register(ProcessorTypeName, CurrentVersion, new ColorFactoryDelegate(Create));
        }

        private static IPersistable Create()
        {
            return new GainProcessor();
        }
    }
}
