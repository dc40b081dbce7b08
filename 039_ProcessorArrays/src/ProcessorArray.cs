/*
 * Combines a growable list of processors of type T into one composite processor, where element i
 * owns input port i and output port i. Processing a list of N signals gives each signal to the
 * matching element's underlying processor. Adding, replacing or removing an element raises this
 * array's Changed, and so does any element's own Changed. The three parallel lists are guarded by
 * one lock object in the members that take it. Persistence writes and reads the outputs, inputs
 * and processors lists under separate keys. RegisterType must be called with the type argument's
 * name before the registry can create instances.
 */
using BRASATRA.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace ProcessorArrays {
    public class ProcessorArray<T> : IProcessorList<T>, IChangeNotifier, s4lo.IColorWriter, IProcessor where T : class, IChangeNotifier {
        /// <summary>
        /// Parallel to inputs and outputs: index i in all three lists belongs to the same element,
        /// and AddProcessor and RemoveProcessorAt keep their counts equal.
        /// </summary>
        private List<T> processors = new List<T>();
        private readonly object syncRoot = new object();
        private List<Output> outputs = new List<Output>();
        private List<Input> inputs = new List<Input>();
        /// <summary>
        /// Static fields exist once per closed generic type, so every ProcessorArray of the same T
        /// shares this name; it is null until RegisterType sets it.
        /// </summary>
        private static string typeName;
        private static readonly string BaseTypeName = "BRASATRA.SignalNetwork.Simulation.DataFlow.ProcessorArray";
        private static readonly s4lo.FormatVersion processorVersion = new s4lo.FormatVersion(1, 0);
        private const string OutputsKey = "O";
        private const string InputsKey = "I";
        private const string ProcessorsKey = "P";
        readonly S4.Core.ObjectId id = new S4.Core.ObjectId();

        public int Count {
            get {
                lock (this.syncRoot) {
                    return this.processors.Count;
                }
            }
        }

        /// <summary>
        /// Subscribes before adding, so the element's later changes reach this array's Changed.
        /// </summary>
        public void AddProcessor(T processor) {
            lock (this.syncRoot) {
                processor.Changed += this.OnProcessorChanged;
                this.processors.Add(processor);
                // Port names count from one: the third element added gets "Input 3" and "Output
                // 3".
                this.inputs.Add(new Input("Input " + (this.inputs.Count + 1).ToString()));
                this.outputs.Add(new Output("Output " + (this.outputs.Count + 1).ToString()));
            }
            // Raised after the lock is released, as in the other mutating members.
            this.OnChanged();
        }

        public T this[int i] {
            get {
                lock (this.syncRoot) {
                    return this.processors[i];
                }
            }
            // An index at or past Count returns without change or event. Replacing moves the
            // Changed subscription from the old element to the new one.
            set {
                var changed = false;
                lock (this.syncRoot) {
                    if (i >= this.processors.Count)
                        return;
                    // T is constrained to class, so != compares references; an equal but distinct
                    // object still counts as different, and assigning the same reference raises
                    // nothing.
                    var isDifferent = this.processors[i] != value;
                    if (isDifferent) {
                        this.processors[i].Changed -= this.OnProcessorChanged;
                        this.processors[i] = value;
                        this.processors[i].Changed += this.OnProcessorChanged;
                        changed = true;
                    }
                }

                if (changed) {
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Removes count elements from the end, together with their ports: with 5 elements, a count
        /// of 2 drops the elements at indices 4 and 3. A count above Count empties the array, and a
        /// count of zero or less changes nothing and raises no event.
        /// </summary>
        public void RemoveProcessorAt(int count) {
            var removed = false;
            lock (this.syncRoot) {
                while (count > 0 && this.processors.Count > 0) {
                    var last = this.inputs.Count - 1;
                    // The ports' connections go to ConnectionFactory.Destroy before the ports
                    // themselves are dropped.
                    ConnectionFactory.Destroy(this.inputs[last].ConnectedOutput);
                    ConnectionFactory.Destroy(this.outputs[last].ConnectedConnection);
                    this.inputs.RemoveAt(last);
                    this.outputs.RemoveAt(last);
                    this.processors[last].Changed -= this.OnProcessorChanged;
                    this.processors.RemoveAt(last);
                    removed = true;
                    count--;
                }
            }

            if (removed) {
                this.OnChanged();
            }
        }

        private void OnProcessorChanged() {
            this.OnChanged();
        }

        /// <summary>
        /// Returns a read-only wrapper over the current list; only creating the wrapper happens
        /// under the lock.
        /// </summary>
        public IList<Output> OutputPorts {
            get {
                lock (this.syncRoot) {
                    return this.outputs.AsReadOnly();
                }
            }
        }

        public IList<Input> InputPorts {
            get {
                lock (this.syncRoot) {
                    return this.inputs.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Returns false without touching anything unless there is one input signal per element.
        /// Otherwise the output list is grown or trimmed from the end to the same count; for
        /// example, with 3 elements and 1 output signal, two signals are added using the contexts
        /// of inputs 1 and 2. Each element then processes its own pair through one-item lists that
        /// are reused across the loop.
        /// </summary>
        public bool ProcessComplex(IList<Signals.ComplexSignal> inputSignals, IList<Signals.ComplexSignal> outputSignals) {
            lock (this.syncRoot) {
                if (inputSignals.Count != this.processors.Count)
                    return false;
                while (outputSignals.Count < this.processors.Count)
                    outputSignals.Add(new Signals.ComplexSignal(inputSignals[outputSignals.Count].Context));
                while (outputSignals.Count > this.processors.Count)
                    outputSignals.RemoveAt(outputSignals.Count - 1);
                List<Signals.ComplexSignal> singleInput = new List<Signals.ComplexSignal> { null };
                List<Signals.ComplexSignal> singleOutput = new List<Signals.ComplexSignal> { null };
                for (var i = 0; i < this.processors.Count; i++) {
                    singleInput[0] = inputSignals[i];
                    singleOutput[0] = outputSignals[i];
                    // The element's return value is not checked, so the method returns true once
                    // the counts match.
                    this.processors[i].UnderlyingProcessor.ProcessComplex(singleInput, singleOutput);
                }
            }
            return true;
        }

        /// <summary>
        /// The vector form of the above; like the other vector forms it does not resize the output
        /// list, so the caller passes one signal per element.
        /// </summary>
        public bool ProcessComplex(IList<Signals.SignalVector> inputSignals, IList<Signals.SignalVector> outputSignals) {
            lock (this.syncRoot) {
                if (inputSignals.Count != this.processors.Count || outputSignals.Count != this.processors.Count)
                    return false;
                List<Signals.SignalVector> singleInput = new List<Signals.SignalVector> { null };
                List<Signals.SignalVector> singleOutput = new List<Signals.SignalVector> { null };
                for (var i = 0; i < this.processors.Count; i++) {
                    singleInput[0] = inputSignals[i];
                    singleOutput[0] = outputSignals[i];
                    this.processors[i].UnderlyingProcessor.ProcessComplex(singleInput, singleOutput);
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the port's position and forwards the query to that element through the element's
        /// first input port. A port this array does not own gives found false and a response of
        /// 0.0.
        /// </summary>
        public Signals.ResponseQuery QueryResponse(Input input, Signals.ComplexSignal signal, out bool found) {
            lock (this.syncRoot) {
                if (this.inputs.Contains(input)) {
                    var index = this.inputs.IndexOf(input);
                    return this.processors[index].UnderlyingProcessor.QueryResponse(this.processors[index].UnderlyingProcessor.InputPorts.First(), signal, out found);
                }

                found = false;
                return new Signals.ResponseQuery(0.0);
            }
        }

        public event Action Changed;

        /// <summary>
        /// Returns the array itself, so a connector built on this array processes through it
        /// directly.
        /// </summary>
        public IProcessor UnderlyingProcessor {
            get {
                return this;
            }
        }

        private void OnChanged() {
            this.Changed?.Invoke();
        }

        /// <summary>
        /// Builds fresh lists from the keys Save writes and subscribes to each loaded element, so
        /// its changes propagate as they do after AddProcessor.
        /// </summary>
        public void Load(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.LoadState context) {
            this.outputs = new List<Output>();
            s4lo.ColorServices.Read(this.outputs, state, prefix + "O", context);
            this.inputs = new List<Input>();
            s4lo.ColorServices.Read(this.inputs, state, prefix + "I", context);
            this.processors = new List<T>();
            s4lo.ColorServices.Read(this.processors, state, prefix + "P", context);
            foreach (var processor in this.processors) {
                processor.Changed += this.OnProcessorChanged;
            }
        }

        public S4.Core.ObjectId Id {
            get {
                return this.id;
            }
        }

        public string SerializationName {
            get {
                return typeName;
            }
        }

        public s4lo.FormatVersion Descriptor {
            get {
                return processorVersion;
            }
        }

        public void Save(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.SaveState writer) {
            s4lo.ColorServices.Write(this.outputs, state, prefix + "O", writer);
            s4lo.ColorServices.Write(this.inputs, state, prefix + "I", writer);
            s4lo.ColorServices.Write(this.processors, state, prefix + "P", writer);
        }

        /// <summary>
        /// The stored name is BaseTypeName followed by the argument in angle brackets, for example
        /// "Foo" gives BaseTypeName + "&lt;Foo&gt;". Calling again with the same name registers
        /// again, and a different name throws because the static name is shared across all
        /// instances of this T.
        /// </summary>
        public static void RegisterType(string typeArgumentName) {
            var isFirst = typeName == null;
            if (isFirst) {
                typeName = BaseTypeName + "<" + typeArgumentName + ">";
            } else {
                var differs = typeName != BaseTypeName + "<" + typeArgumentName + ">";
                if (differs) {
                    throw new Exception("Generic type was initialized previously with differen name: " + typeName);
                }
            }

            s4lo.ColorServices.Register(
                typeName,
                processorVersion,
                Create);
        }

        /// <summary>
        /// Registry factory: returns an empty array that Load then fills.
        /// </summary>
        private static s4lo.IPersistable Create() => new ProcessorArray<T>();
    }
}
