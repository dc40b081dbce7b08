/*
 * Fans a single input signal out to a resizable set of outputs, copying the input into every
 * output signal. Port access, resizing and processing all take syncRoot, so replacing the output
 * list and processing never interleave. Ports are persisted through ColorServices under keys O and
 * I. Deserialisation runs through the registered factory, the private constructor and then Load.
 */
using System;
using System.Collections.Generic;
using Identifier = S4.Core.ObjectId;
using s4lo;
using Signals;



namespace ProcessorArrays
{
    public class Matrix1xNProcessor :  IProcessor,  IColorWriter
    {
        private List<Output> outputs;
        private List<Input> inputs;

        #region Construction and initialisation

        private const string ProcessorTypeName = "BRASATRA.SignalNetwork.SignalProcessors.Matrix1xN";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";

        /// <summary>
        /// Guards outputs and inputs during resizing, port access and processing.
        /// </summary>
        private readonly object syncRoot = new();
        private readonly Identifier identifier = new();

        /// <remarks>
        /// This constructor is only used during deserialisation. It must not be used by user code!
        /// </remarks>
        private Matrix1xNProcessor()
        {
        }

        /// <summary>
        /// Output names start at zero: outputCount 3 gives Out 0, Out 1 and Out 2, and a count of
        /// zero or less gives no outputs. This constructor always creates exactly one input.
        /// </summary>
        public Matrix1xNProcessor(int outputCount)
        {
            outputs = new List<Output>();
            for (var i = 0; i < outputCount; ++i)
            {
                outputs.Add(new($"Out {i}"));
            }

            inputs = new List<Input>();
            inputs.Add(new ("In"));
        }

        #endregion

        public void ResizeOutputs(int outputCount)
        {
            lock (syncRoot)
            {
                // An unchanged count leaves the list and its connections untouched.
                if (outputCount == outputs.Count)
                {
                    return;
                }

                // The first outputCount existing ports keep their places and their connections,
                // and new ports are appended after them; for example, 2 ports growing to 4 keeps
                // both and adds Out 2 and Out 3.
                var newOutputs = new List<Output>();
                var enumerator = outputs.GetEnumerator();
                for (var i = 0; i < outputCount; ++i)
                {
                    enumerator.MoveNext();
                    // Once the old list is exhausted, Current is taken as null, which selects a
                    // newly created port named after its index.
                    if (enumerator.Current != null)
                    {
                        newOutputs.Add(enumerator.Current);
                    }
                    else
                    {
                        newOutputs.Add(new($"Out {i}"));
                    }
                }

                // On shrinking, the enumerator is left on the last kept port, so each MoveNext
                // here visits a dropped port and destroys its connection; for example, 4 ports
                // shrinking to 2 destroys the connections of the third and fourth.
                while (enumerator.MoveNext())
                {
                    ConnectionFactory.Destroy(enumerator.Current.ConnectedConnection);
                }

                outputs = newOutputs;
            }
        }

        public IList<Output> OutputPorts
        {
            get
            {
                lock (syncRoot)
                {
                    // The view wraps the current list; a later resize assigns a new list, so an
                    // earlier view keeps showing the old ports.
                    return outputs.AsReadOnly();
                }
            }
        }

        public IList<Input> InputPorts
        {
            get
            {
                lock (syncRoot)
                {
                    return inputs.AsReadOnly();
                }
            }
        }

        public bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals)
        {
            lock (syncRoot)
            {
                // Vector processing needs exactly one input and an output list already sized to
                // the port count, because this overload never resizes.
                if (inputSignals.Count != 1)
                {
                    return false;
                }

                if (outputSignals.Count != outputs.Count)
                {
                    return false;
                }

                foreach (var outputSignal in outputSignals)
                {
                    outputSignal.CopyFrom(inputSignals[0]);
                }

                return true;
            }
        }

        public bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            lock (syncRoot)
            {
                if (inputSignals.Count != 1)
                {
                    return false;
                }

                // Unlike the vector overload, the output list is grown or trimmed to the port
                // count, and new signals take the input's context; for example, 3 ports and 1
                // given output signal adds 2.
                while (outputSignals.Count < outputs.Count)
                {
                    outputSignals.Add(new(inputSignals[0].Context));
                }

                while (outputSignals.Count > outputs.Count)
                {
                    outputSignals.RemoveAt(outputSignals.Count - 1);
                }

                foreach (var outputSignal in outputSignals)
                {
                    outputSignal.CopyFrom(inputSignals[0]);
                }

                return true;
            }
        }

        public ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled)
        {
            handled = false;
            return new(double.MaxValue);
        }

        public void Load(IDataStore state, KeyPath prefix, LoadState context)
        {
            // The private constructor leaves both lists null, so they exist only once this has
            // run.
            outputs = new List<Output>();
            ColorServices.Read(outputs, state, prefix + OutputsKey, context);

            inputs = new List<Input>();
            ColorServices.Read(inputs, state, prefix + InputsKey, context);
        }

        public Identifier Id => identifier;

        public string SerializationName => ProcessorTypeName;

        public FormatVersion Descriptor => CurrentVersion;

        private static readonly FormatVersion CurrentVersion = new(1, 0);

        public void Save(IDataStore state, KeyPath prefix, SaveState writer)
        {
            ColorServices.Write(outputs, state, prefix + OutputsKey, writer);

            ColorServices.Write(inputs, state, prefix + InputsKey, writer);
        }

        internal static void RegisterType()
        {
            // Lets ColorServices create an empty instance by name and fill it through Load.
            ColorServices.Register(ProcessorTypeName, CurrentVersion, new ColorFactoryDelegate(Create));
        }

        private static IPersistable Create()
        {
            return new Matrix1xNProcessor();
        }
    }
}
