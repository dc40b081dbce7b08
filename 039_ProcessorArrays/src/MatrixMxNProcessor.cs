/*
 * Routes each of M inputs to any of N outputs, with every output fed by at most one input; an
 * unconnected output receives zeros. Routes live in two maps kept in step: outputToInput gives
 * each connected Output its input index, and inputToOutputs gives each Input the indices of the
 * outputs it feeds. Connect and ConnectPorts add routes, while DisconnectOutput and resizing
 * remove them, and processing reads outputToInput under the same lock. Resizing keeps leading
 * ports and drops trailing ones, so the indices of surviving ports stay valid. Save and Load
 * persist the ports and both maps as counts plus numbered key and value entries.
 */
using System;
using System.Collections.Generic;
using Identifier = S4.Core.ObjectId;
using s4lo;
using Signals;


namespace ProcessorArrays
{
    public class MatrixMxNProcessor :  IProcessor,  IColorWriter
    {
        private List<Output> outputs;
        private List<Input> inputs;

        #region Construction and initialisation

        private const string ProcessorTypeName = "BRASATRA.SignalNetwork.SignalProcessors.MatrixMxN";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";

        private const string OutputToInputKey = "OTI";
        private const string InputToOutputsKey = "ITO";
        private const string KeySuffix = "K";
        private const string ValueSuffix = "V";

        /// <summary>
        /// Guards the ports and both route maps; Monitor locks are reentrant, so a locked method
        /// can call another that locks, as Connect does with ConnectPorts.
        /// </summary>
        private readonly object syncRoot = new();

        /// <summary>
        /// Keyed by Output object and valued by a position in inputs; an output absent here is
        /// unconnected.
        /// </summary>
        private readonly Dictionary<Output, int> outputToInput = new();
        /// <summary>
        /// Keyed by Input object and valued by positions in outputs; an entry stays with an empty
        /// list once all its routes are removed.
        /// </summary>
        private readonly Dictionary<Input, List<int>> inputToOutputs = new();

        private readonly Identifier identifier = new();

        /// <remarks>
        /// This constructor is only used during deserialisation. It must not be used by user code!
        /// </remarks>
        private MatrixMxNProcessor()
        {
        }

        public MatrixMxNProcessor(int inputCount, int outputCount)
        {
            var inputNames = CreatePortNames(inputCount, "In ");
            var outputNames = CreatePortNames(outputCount, "Out ");

            CreatePorts(inputNames, outputNames);
        }

        /// <summary>
        /// Numbering starts at 1: count 2 with prefix In gives In 1 and In 2, and a count of zero
        /// or less gives an empty list.
        /// </summary>
        private IList<string> CreatePortNames(int count, string prefix)
        {
            var names = new List<string>();
            for (var i = 1; i <= count; ++i)
            {
                names.Add(prefix + i);
            }

            return names;
        }

        /// <summary>
        /// Port counts follow the name sequences, and no routes exist until Connect or ConnectPorts
        /// is called.
        /// </summary>
        public MatrixMxNProcessor(IEnumerable<string> inputNames, IEnumerable<string> outputNames)
        {
            CreatePorts(inputNames, outputNames);
        }

        #endregion

        public ICollection<int> GetConnections(int inputIndex)
        {
            lock (syncRoot)
            {
                // An index at or past the input count yields an empty list rather than an error.
                if (inputIndex >= inputs.Count)
                {
                    return new List<int>();
                }

                // A copy is handed out, so callers cannot change the stored route list.
                return inputToOutputs.TryGetValue(inputs[inputIndex], out List<int> outputIndices) ? new List<int>(outputIndices) : new List<int>();
            }
        }

        public void Connect(int inputIndex, int outputIndex)
        {
            lock (syncRoot)
            {
                // Negative indices throw, while indices past the end are ignored without effect.
                if (inputIndex < 0 || outputIndex < 0)
                {
                    throw new("Index below zero!");
                }
                if (inputIndex >= inputs.Count || outputIndex >= outputs.Count)
                {
                    return;
                }

                ConnectPorts(inputs[inputIndex], outputs[outputIndex]);
            }
        }

        public void ConnectPorts(Input input, Output output)
        {
            lock (syncRoot)
            {
                // An output already routed from this same input is left alone; one routed from
                // another input loses that route first, which keeps one input per output.
                if (outputToInput.TryGetValue(output, out int connectedInputIndex))
                {
                    if (inputs[connectedInputIndex] == input)
                    {
                        return;
                    }

                    RemoveConnection(output);
                }

                // For example, Connect(0, 2) maps output 2 to input 0 and gives input 0 the list
                // [2]. A following Connect(1, 2) removes 2 from input 0's list along with the map
                // entry, then maps output 2 to input 1 and gives input 1 the list [2].
                outputToInput[output] = inputs.FindIndex(i => i == input);
                // The input's list is created with its first route and appended to afterwards.
                if (inputToOutputs.TryGetValue(input, out List<int> outputIndices))
                {
                    outputIndices.Add(outputs.FindIndex(o => o == output));
                }
                else
                {
                    inputToOutputs.Add(input, new() { outputs.FindIndex(o => o == output) });
                }
            }
        }

        public void DisconnectOutput(int outputIndex)
        {
            lock (syncRoot)
            {
                // Out-of-range indices, including negative ones, are ignored.
                if (outputIndex < 0 || outputIndex >= outputs.Count)
                {
                    return;
                }

                if (outputToInput.ContainsKey(outputs[outputIndex]))
                {
                    RemoveConnection(outputs[outputIndex]);
                }
            }
        }

        private void RemoveConnection(Output output)
        {
            // Callers hold syncRoot; this helper and the other private route and resize helpers
            // take no lock themselves.
            if (outputToInput.TryGetValue(output, out int inputIndex))
            {
                // The output's position is looked up in the current outputs list, so this must run
                // before resizing replaces that list.
                inputToOutputs[inputs[inputIndex]].Remove(outputs.FindIndex(o => o == output));
                outputToInput.Remove(output);
            }
        }

        /// <summary>
        /// Drops every route from this input, both its own entry and the mapping of each output it
        /// feeds, which leaves those outputs unconnected.
        /// </summary>
        private void RemoveConnections(Input input)
        {
            if (!inputToOutputs.TryGetValue(input, out List<int> outputIndices))
            {
                return;
            }

            inputToOutputs.Remove(input);
            foreach (var outputIndex in outputIndices)
            {
                outputToInput.Remove(outputs[outputIndex]);
            }
        }

        private void CreatePorts(IEnumerable<string> inputNames, IEnumerable<string> outputNames)
        {
            outputs = new List<Output>();
            foreach (var name in outputNames)
            {
                outputs.Add(new(name));
            }

            inputs = new List<Input>();
            foreach (var name in inputNames)
            {
                inputs.Add(new(name));
            }
        }

        /// <summary>
        /// Sets both counts at once; the lock is taken inside ApplyPortNames.
        /// </summary>
        public void ResizePorts(int inputCount, int outputCount)
        {
            ApplyPortNames(CreatePortNames(inputCount, "In "), CreatePortNames(outputCount, "Out "));
        }

        public void ResizeInputs(int inputCount)
        {
            lock (syncRoot)
            {
                ApplyInputNames(CreatePortNames(inputCount, "In "));
            }
        }

        public void ResizeOutputs(int outputCount)
        {
            lock (syncRoot)
            {
                ApplyOutputNames(CreatePortNames(outputCount, "Out "));
            }
        }

        private void ApplyPortNames(IList<string> inputNames, IList<string> outputNames)
        {
            lock (syncRoot)
            {
                // Outputs go first so that their dropped indices leave inputToOutputs before
                // inputs are trimmed; RemoveConnections then indexes outputs only with positions
                // that still exist.
                ApplyOutputNames(outputNames);
                ApplyInputNames(inputNames);
            }
        }

        private void ApplyOutputNames(IList<string> outputNames)
        {
            var newOutputs = new List<Output>();
            // Ports within the new count keep their position, routes, connections and old names,
            // and names from outputNames are used only for added ports; for example, 4 outputs
            // resized to 2 keeps the first two and unroutes and disconnects the other two.
            for (var i = 0; i < outputs.Count; ++i)
            {
                if (outputNames.Count > i)
                {
                    newOutputs.Add(outputs[i]);
                }
                else
                {
                    // Runs while outputs is still the old list, so RemoveConnection can find the
                    // dropped port's position.
                    RemoveConnection(outputs[i]);
                    ConnectionFactory.Destroy(outputs[i].ConnectedConnection);
                }
            }

            // Growing starts at the old count, so new ports take names from that position on; for
            // example, 2 outputs resized to 4 adds Out 3 and Out 4.
            for (var i = outputs.Count; i < outputNames.Count; ++i)
            {
                newOutputs.Add(new(outputNames[i]));
            }

            outputs = newOutputs;
        }

        private void ApplyInputNames(IList<string> inputNames)
        {
            var newInputs = new List<Input>();
            for (var i = 0; i < inputs.Count; ++i)
            {
                // Follows the same rule as outputs: leading inputs stay, and trailing ones lose
                // all their routes and their connection.
                if (i < inputNames.Count)
                {
                    newInputs.Add(inputs[i]);
                }
                else
                {
                    RemoveConnections(inputs[i]);
                    ConnectionFactory.Destroy(inputs[i].ConnectedOutput);
                }
            }

            for (var i = inputs.Count; i < inputNames.Count; ++i)
            {
                newInputs.Add(new(inputNames[i]));
            }

            inputs = newInputs;
        }

        public IList<Output> OutputPorts
        {
            get
            {
                lock (syncRoot)
                {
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
                // Both signal counts must equal the port counts; this overload never resizes
                // outputSignals.
                if (inputSignals.Count != inputs.Count)
                {
                    return false;
                }

                if (outputSignals.Count != outputs.Count)
                {
                    return false;
                }

                for (var i = 0; i < outputs.Count; ++i)
                {
                    // A connected output copies the input at its stored index; otherwise every
                    // element is overwritten with zeros, so no earlier content remains.
                    if (outputToInput.TryGetValue(outputs[i], out int inputIndex))
                    {
                        outputSignals[i].CopyFrom(inputSignals[inputIndex]);
                    }
                    else
                    {
                        for (var j = 0; j < outputSignals[i].Length; ++j)
                        {
                            outputSignals[i][j] = new(new(0.0), new(0.0));
                        }
                    }
                }

                return true;
            }
        }

        public bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            lock (syncRoot)
            {
                if (inputSignals.Count != inputs.Count)
                {
                    return false;
                }

                // Output signals are padded or trimmed to the port count, and new ones take the
                // first input signal's context.
                while (outputSignals.Count < outputs.Count)
                {
                    outputSignals.Add(new(inputSignals[0].Context));
                }

                while (outputSignals.Count > outputs.Count)
                {
                    outputSignals.RemoveAt(outputSignals.Count - 1);
                }

                for (var i = 0; i < outputs.Count; ++i)
                {
                    // For example, with output 1 routed from input 0 and output 0 unconnected,
                    // output 1 receives a copy of input signal 0 and output 0 is zeroed at every
                    // index.
                    if (outputToInput.TryGetValue(outputs[i], out int inputIndex))
                    {
                        outputSignals[i].CopyFrom(inputSignals[inputIndex]);
                    }
                    else
                    {
                        for (var j = 0; j < outputSignals[i].Length; ++j)
                        {
                            outputSignals[i][j] = 0.0;
                        }
                    }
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
            outputs = new List<Output>();
            ColorServices.Read(outputs, state, prefix + OutputsKey, context);

            inputs = new List<Input>();
            ColorServices.Read(inputs, state, prefix + InputsKey, context);

            // Each map is stored as a count under its base key, then entries 0 to count minus 1.
            // Each value sits under the base key plus V and the index, and each port under the
            // base key plus K and the index. A missing count reads as 0 and gives an empty map.
            state.Read(prefix + InputToOutputsKey, out int count, 0);
            // The map is cleared before reading, so entries from earlier state do not mix in.
            inputToOutputs.Clear();
            for (var i = 0; i < count; ++i)
            {
                var outputIndices = new List<int>();
                state.Read(prefix + InputToOutputsKey + ValueSuffix + i.ToString(), outputIndices, null);
                inputToOutputs.Add((Input)ColorServices.Read(state, prefix + InputToOutputsKey + KeySuffix + i.ToString(), context), outputIndices);
            }

            state.Read(prefix + OutputToInputKey, out count, 0);
            outputToInput.Clear();
            for (var i = 0; i < count; ++i)
            {
                state.Read(prefix + OutputToInputKey + ValueSuffix + i.ToString(), out int inputIndex, 0);
                outputToInput.Add((Output)ColorServices.Read(state, prefix + OutputToInputKey + KeySuffix + i.ToString(), context), inputIndex);
            }
        }

        public Identifier Id => identifier;

        public string SerializationName => ProcessorTypeName;

        public FormatVersion Descriptor => CurrentVersion;

        private static readonly FormatVersion CurrentVersion = new(1, 0);

        public void Save(IDataStore state, KeyPath prefix, SaveState writer)
        {
            ColorServices.Write(outputs, state, prefix + OutputsKey, writer);

            ColorServices.Write(inputs, state, prefix + InputsKey, writer);

            // Entries are numbered in dictionary enumeration order, and Load reads them back by
            // the same numbers, so the key and value of one entry share an index.
            int count = inputToOutputs.Count;
            state.Write(prefix + InputToOutputsKey, count);
            var index = 0;
            foreach (KeyValuePair<Input, List<int>> entry in inputToOutputs)
            {
                state.Write(prefix + InputToOutputsKey + ValueSuffix + index.ToString(), entry.Value);
                ColorServices.Write(entry.Key, state, prefix + InputToOutputsKey + KeySuffix + index.ToString(), writer);
                ++index;
            }

            count = outputToInput.Count;
            state.Write(prefix + OutputToInputKey, count);
            index = 0;
            foreach (KeyValuePair<Output, int> entry in outputToInput)
            {
                state.Write(prefix + OutputToInputKey + ValueSuffix + index.ToString(), entry.Value);
                ColorServices.Write(entry.Key, state, prefix + OutputToInputKey + KeySuffix + index.ToString(), writer);
                ++index;
            }
        }

        internal static void RegisterType()
        {
            ColorServices.Register(ProcessorTypeName, CurrentVersion, new ColorFactoryDelegate(Create));
        }

        private static IPersistable Create()
        {
            return new MatrixMxNProcessor();
        }
    }
}
