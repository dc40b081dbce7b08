/*
 * Links signal processors to an agent-based scheduling layer. When the base agent calls
 * UpdateSink, ProcessorSink gathers complex signals from one or more SignalBuffers and runs them
 * through the processor behind a ProcessorConnector. The results are written into an output
 * SignalBuffer. ProcessorConnector turns a processor's Changed events into Pause calls on a data
 * object, and the sink registers the connector and its input buffers as sources. SignalBuffer
 * keeps a resizable list of signals over one context. A MEF-exported factory supplies
 * ProcessorArray instances, and three single-port processors (a fixed filter, a delay and a
 * two-form filter) persist through the same registry pattern.
 */
using BRASATRA.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace ProcessorArrays {
    /// <summary>
    /// Exported for MEF composition; each call returns a new, empty ProcessorArray of the requested
    /// element type.
    /// </summary>
    [Export]
    public class ProcessorArrayFactory : IProcessorProvider {
        public IProcessorList<T> GetProcessorList<T>() where T : class, IChangeNotifier {
            return new ProcessorArray<T>();
        }
    }

    /// <summary>
    /// The constructor used fixes the input layout. Fields that layout does not need stay null:
    /// inputSignals in Single mode, selectedInputs outside Selected mode, and inputBuffers in
    /// Selected mode.
    /// </summary>
    public class ProcessorSink : Agents.Agent {
        private enum InputMode {
            Single = 0,
            Multiple,
            Selected
        }

        private readonly InputMode mode;
        private bool terminated;
        private readonly List<SignalBuffer> inputBuffers;
        private readonly List<Signals.ComplexSignal> inputSignals;
        private readonly List<Tuple<SignalBuffer, int>> selectedInputs;
        private readonly SignalBuffer outputBuffer;
        private readonly ProcessorConnector connector;
        /// <summary>
        /// Single mode: the one buffer's whole signal list goes to the processor as it is. Each
        /// constructor registers its sources first and calls InitializeScheduler last.
        /// </summary>
        public ProcessorSink(ProcessorConnector connector, SignalBuffer input, SignalBuffer output) : base(output) {
            this.mode = InputMode.Single;
            this.inputBuffers = new List<SignalBuffer>();
            this.inputBuffers.Add(input);
            this.connector = connector;
            this.outputBuffer = output;
            base.AddSource(input);
            base.AddSource(connector);
            base.InitializeScheduler();
        }

        /// <summary>
        /// inputSignals is filled here from the buffers' current values; ProcessMultipleInputs
        /// fills it again on every update, so a buffer may later hold more or fewer values.
        /// </summary>
        public ProcessorSink(ProcessorConnector connector, IList<SignalBuffer> inputs, SignalBuffer output) : base(output) {
            this.mode = InputMode.Multiple;
            this.inputBuffers = new List<SignalBuffer>(inputs);
            this.inputSignals = new List<Signals.ComplexSignal>();
            this.outputBuffer = output;
            this.connector = connector;
            base.AddSource(connector);
            foreach (var buffer in this.inputBuffers) {
                base.AddSource(buffer);
                this.inputSignals.AddRange(buffer.Values);
            }
            base.InitializeScheduler();
        }

        /// <summary>
        /// Each pair is copied so later changes to the caller's list do not affect this sink. A
        /// buffer named in several pairs is passed to AddSource only once, through the set.
        /// </summary>
        public ProcessorSink(ProcessorConnector connector, IList<Tuple<SignalBuffer, int>> inputs, SignalBuffer output) : base(output) {
            this.mode = InputMode.Selected;
            this.outputBuffer = output;
            this.connector = connector;
            this.selectedInputs = new List<Tuple<SignalBuffer, int>>();
            this.inputSignals = new List<Signals.ComplexSignal>();
            base.AddSource(connector);
            var distinctBuffers = new HashSet<SignalBuffer>();
            foreach (var selection in inputs) {
                this.selectedInputs.Add(new Tuple<SignalBuffer, int>(selection.Item1, selection.Item2));
                // Only the chosen signal is taken here; an index outside the buffer's current
                // values makes the read-only list's indexer throw at construction.
                this.inputSignals.Add(selection.Item1.Values[selection.Item2]);
                distinctBuffers.Add(selection.Item1);
            }
            foreach (var buffer in distinctBuffers) {
                base.AddSource(buffer);
            }
            base.InitializeScheduler();
        }

        /// <summary>
        /// Forwards steps to the base agent as its poll interval.
        /// </summary>
        public void Advance(int steps) {
            base.SetPollInterval(steps);
        }

        /// <summary>
        /// Only sets the flag that UpdateSink checks first.
        /// </summary>
        protected override void Terminate() {
            this.terminated = true;
        }

        private void ProcessSingleInput() {
            // Hands over the buffers' read-only lists, so the processor may change the signals'
            // contents but not the list lengths.
            this.connector.Ports.ProcessComplex(this.inputBuffers[0].Values, this.outputBuffer.Values);
        }

        /// <summary>
        /// Concatenates all buffers' signals in constructor order. For example, buffers of 2 and 3
        /// signals give a 5-signal list in which index 2 is the second buffer's first signal.
        /// Clearing and refilling picks up buffers whose lengths or signal objects changed since
        /// the last update.
        /// </summary>
        private void ProcessMultipleInputs() {
            this.inputSignals.Clear();
            foreach (var buffer in this.inputBuffers) {
                this.inputSignals.AddRange(buffer.Values);
            }
            this.connector.Ports.ProcessComplex(this.inputSignals, this.outputBuffer.Values);
        }

        /// <summary>
        /// Overwrites by position instead of rebuilding, so the list keeps the count set in the
        /// constructor, with one entry per selection and a buffer repeated as often as it was
        /// selected. The value at each stored index is read again, so signal objects replaced by
        /// Resize are seen.
        /// </summary>
        private void ProcessSelectedInputs() {
            int index = 0;
            foreach (var selection in this.selectedInputs) {
                this.inputSignals[index] = selection.Item1.Values[selection.Item2];
                index++;
            }
            this.connector.Ports.ProcessComplex(this.inputSignals, this.outputBuffer.Values);
        }

        /// <summary>
        /// After Terminate, updates do nothing. The output buffer is resized to the processor's
        /// output port count before processing. An exception from processing is caught and goes to
        /// Reset instead of Pause, so callers never see it. An unknown mode still reaches Pause first
        /// and only then throws.
        /// </summary>
        protected override void UpdateSink(IList<Agents.IWorkItem> sources) {
            var isTerminated = this.terminated;
            if (!isTerminated) {
                this.outputBuffer.CanStart();
                // Sizing the output before processing means a ProcessorArray already finds one
                // output per element, so its grow and trim loops never touch this read-only list.
                // Resize keeps the existing signal objects when the count has not changed.
                this.outputBuffer.Resize(this.connector.Ports.OutputPorts.Count);
                bool unknownMode = false;
                try {
                    switch (this.mode) {
                    case InputMode.Single:
                        this.ProcessSingleInput();
                        break;
                    case InputMode.Multiple:
                        this.ProcessMultipleInputs();
                        break;
                    case InputMode.Selected:
                        this.ProcessSelectedInputs();
                        break;
                    default:
                        unknownMode = true;
                        break;
                    }
                    // Reached only when processing did not throw; a false return from
                    // ProcessComplex is not inspected and still ends here.
                    this.outputBuffer.Pause();
                } catch {
                    this.outputBuffer.Reset();
                }

                // Thrown after the try block so the catch-all does not turn it into a Reset.
                if (unknownMode) {
                    throw new Exception("Unknown input mode.");
                }
            }
        }
    }

    /// <summary>
    /// Data object wrapping a change notifier. Any Changed from the source calls Pause, and so does
    /// construction. The handler stays attached to the source for the connector's lifetime.
    /// </summary>
    public class ProcessorConnector : Agents.DataObject {
        private readonly IChangeNotifier source;

        public ProcessorConnector(IChangeNotifier source, DataObjectType type) : base(type) {
            this.source = source;
            this.source.Changed += this.OnSourceChanged;
            base.Pause();
        }

        /// <summary>
        /// Resolved through the source on each access; for a ProcessorArray source this is the
        /// array itself.
        /// </summary>
        internal IProcessor Ports {
            get {
                return this.source.UnderlyingProcessor;
            }
        }

        private void OnSourceChanged() {
            base.Pause();
        }

        /// <summary>
        /// The source's text is appended straight after the base text, with no separator.
        /// </summary>
        public override string ToString() => base.ToString() + this.source;
    }

    /// <summary>
    /// Owns a list of complex signals that all share the context given at construction; Resize and
    /// Values use one lock.
    /// </summary>
    public class SignalBuffer : Agents.DataObject {
        private List<Signals.ComplexSignal> values;
        private readonly Signals.SignalContext context;
        private readonly object syncRoot = new object();
        /// <summary>
        /// isDataObject picks the base DataObjectType. count signals are created up front, so a
        /// count of 0 gives an empty buffer until Resize.
        /// </summary>
        public SignalBuffer(int count, bool isDataObject, Signals.SignalContext context) : base(isDataObject ? DataObjectType.DataObject : DataObjectType.StandardObject) {
            this.values = new List<Signals.ComplexSignal>();
            this.context = context;
            for (int i = 0; i < count; i++) {
                this.values.Add(new Signals.ComplexSignal(context));
            }
        }

        /// <summary>
        /// A changed count discards every signal and builds count fresh ones rather than keeping a
        /// prefix; an unchanged count returns early and keeps the current objects and their
        /// contents. A negative count leaves the list empty.
        /// </summary>
        public void Resize(int count) {
            lock (this.syncRoot) {
                if (count == this.values.Count)
                    return;
                this.values = new List<Signals.ComplexSignal>();
                for (int i = 0; i < count; i++) {
                    this.values.Add(new Signals.ComplexSignal(this.context));
                }
            }
        }

        /// <summary>
        /// Returns a wrapper over the current list; because Resize swaps in a new list, a wrapper
        /// obtained earlier still views the old signals.
        /// </summary>
        public IList<Signals.ComplexSignal> Values {
            get {
                lock (this.syncRoot) {
                    return this.values.AsReadOnly();
                }
            }
        }
    }

    /// <summary>
    /// Single-port filter that copies the input into the output and multiplies it by a fixed
    /// FilterTransferFunction. It raises no change events, and its response query always reports
    /// not found.
    /// </summary>
    public class ContinuousFilterProcessor : IProcessor, s4lo.IColorWriter {
        private Signals.FilterTransferFunction transferFunction;
        private List<Output> outputs;
        private List<Input> inputs;
        private static readonly s4lo.FormatVersion processorVersion = new s4lo.FormatVersion(1, 0);
        private const string TypeNameKey = "BRASATRA.SignalNetwork.SignalProcessors.ContinuousFilter";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";
        private const string TransferFunctionKey = "TF";
        private readonly object syncRoot = new object();
        readonly S4.Core.ObjectId id = new S4.Core.ObjectId();

        /// <summary>
        /// Used only by Create: a restored instance has null lists and no transfer function until
        /// Load runs.
        /// </summary>
        private ContinuousFilterProcessor() {
        }

        public ContinuousFilterProcessor(Signals.FilterTransferFunction transferFunction) {
            this.transferFunction = transferFunction;
            this.outputs = new List<Output> { new Output("Filter Output") };
            this.inputs = new List<Input> { new Input("Filter Input") };
        }

        public IList<Output> OutputPorts {
            get {
                return this.outputs.AsReadOnly();
            }
        }

        public IList<Input> InputPorts {
            get {
                return this.inputs.AsReadOnly();
            }
        }

        /// <summary>
        /// Needs exactly one input and one output signal and otherwise returns false without
        /// writing. The output is overwritten with the input and then multiplied in place, so the
        /// input is only read.
        /// </summary>
        public bool ProcessComplex(IList<Signals.ComplexSignal> inputSignals, IList<Signals.ComplexSignal> outputSignals) {
            lock (this.syncRoot) {
                if (inputSignals.Count != 1) {
                    return false;
                }
                if (outputSignals.Count != 1) {
                    return false;
                }

                outputSignals[0].CopyFrom(inputSignals[0]);
                outputSignals[0].Multiply(this.transferFunction);
                return true;
            }
        }

        public bool ProcessComplex(IList<Signals.SignalVector> inputSignals, IList<Signals.SignalVector> outputSignals) {
            lock (this.syncRoot) {
                if (inputSignals.Count != 1 || outputSignals.Count != 1) {
                    return false;
                }

                outputSignals[0].CopyFrom(inputSignals[0]);
                outputSignals[0].Multiply(this.transferFunction);
                return true;
            }
        }

        /// <summary>
        /// The input and signal are ignored; the result is always not found with an infinite value.
        /// </summary>
        public Signals.ResponseQuery QueryResponse(Input input, Signals.ComplexSignal signal, out bool found) {
            lock (this.syncRoot) {
                found = false;
                return new Signals.ResponseQuery(double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Reads the ports and the transfer function under the keys Save writes; the cast throws if
        /// the stored object has another type.
        /// </summary>
        public void Load(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.LoadState context) {
            this.outputs = new List<Output>();
            s4lo.ColorServices.Read(this.outputs, state, prefix + "O", context);
            this.inputs = new List<Input>();
            s4lo.ColorServices.Read(this.inputs, state, prefix + "I", context);
            this.transferFunction = (Signals.FilterTransferFunction)s4lo.ColorServices.Read(state, prefix + TransferFunctionKey, context);
        }

        public S4.Core.ObjectId Id {
            get {
                return this.id;
            }
        }

        public string SerializationName {
            get {
                return TypeNameKey;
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
            s4lo.ColorServices.Write(this.transferFunction, state, prefix + TransferFunctionKey, writer);
        }

        private static s4lo.IPersistable Create() => new ContinuousFilterProcessor();

        /// <summary>
        /// Registers Create, and through it the private constructor, under the fixed type name so
        /// saved instances can be rebuilt.
        /// </summary>
        internal static void RegisterType() {
            s4lo.ColorServices.Register(TypeNameKey, processorVersion, Create);
        }
    }

    /// <summary>
    /// One-in, one-out block that shifts phase by a stored delay time. Setting DelayTime raises
    /// Changed.
    /// </summary>
    public class DelayProcessor : IProcessor, s4lo.IColorWriter {
        private double delayTime;
        private List<Output> outputs;
        private List<Input> inputs;
        private static readonly s4lo.FormatVersion processorVersion = new s4lo.FormatVersion(1, 0);
        private const string TypeNameKey = "BRASATRA.SignalNetwork.SignalProcessors.Delay";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";
        private const string DelayKey = "D";
        public event Action Changed;
        readonly S4.Core.ObjectId id = new S4.Core.ObjectId();

        private DelayProcessor() {
        }

        /// <summary>
        /// The phase term multiplies a bin's frequency by delayTime, so the two must be in
        /// reciprocal units, for example hertz and seconds.
        /// </summary>
        public DelayProcessor(double delayTime) {
            this.delayTime = delayTime;
            this.outputs = new List<Output> { new Output("Delay Output") };
            this.inputs = new List<Input> { new Input("Delay Input") };
        }

        /// <summary>
        /// The setter raises Changed on every assignment, even when the value is unchanged.
        /// </summary>
        public double DelayTime {
            get {
                return this.delayTime;
            }
            set {
                this.delayTime = value;
                this.Changed?.Invoke();
            }
        }


        public IList<Output> OutputPorts {
            get {
                return this.outputs.AsReadOnly();
            }
        }

        public IList<Input> InputPorts {
            get {
                return this.inputs.AsReadOnly();
            }
        }

        /// <summary>
        /// Unlike the filters, this checks no list counts and takes no lock; it uses only element 0
        /// of each list. Each bin i is multiplied by a unit-magnitude complex factor whose angle is
        /// proportional to Context[i] times the delay; a delay of 0 gives Exp(0) = 1 and leaves the
        /// copy unchanged.
        /// </summary>
        public bool ProcessComplex(IList<Signals.ComplexSignal> inputSignals, IList<Signals.ComplexSignal> outputSignals) {
            outputSignals[0].CopyFrom(inputSignals[0]);
            for (int i = 0; i < outputSignals[0].Length; i++) {
                var frequency = outputSignals[0].Context[i];
                var signal = outputSignals[0];
                signal[i] = signal[i] * System.Numerics.Complex.Exp(new System.Numerics.Complex(0.0, -6.2831853071795862 * frequency * this.delayTime));
            }
            return true;
        }

        /// <summary>
        /// Keeps each bin's magnitude and turns its phase by -2π·f·delay, as the complex overload does.
        /// </summary>
        public bool ProcessComplex(IList<Signals.SignalVector> inputSignals, IList<Signals.SignalVector> outputSignals) {
            // Loops over the input's length and assigns output bins by index, so output element 0
            // must already be at least that long.
            for (int i = 0; i < inputSignals[0].Length; i++) {
                var frequency = inputSignals[0].Context[i];
                var phasor = new Signals.Phasor(inputSignals[0][i].Magnitude, new Signals.Phase(inputSignals[0][i].Phase.Radians - 6.2831853071795862 * frequency * this.delayTime));
                outputSignals[0][i] = phasor;
            }
            return true;
        }

        public Signals.ResponseQuery QueryResponse(Input input, Signals.ComplexSignal signal, out bool found) {
            found = false;
            return new Signals.ResponseQuery(double.PositiveInfinity);
        }

        /// <summary>
        /// The delay is read and written directly through the store under its key, not through the
        /// registry as the ports are.
        /// </summary>
        public void Load(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.LoadState context) {
            this.outputs = new List<Output>();
            s4lo.ColorServices.Read(this.outputs, state, prefix + "O", context);
            this.inputs = new List<Input>();
            s4lo.ColorServices.Read(this.inputs, state, prefix + "I", context);
            state.Read(prefix + "D", out this.delayTime, 0.0);
        }

        public S4.Core.ObjectId Id {
            get {
                return this.id;
            }
        }

        public string SerializationName {
            get {
                return TypeNameKey;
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
            state.Write(prefix + "D", this.delayTime);
        }

        private static s4lo.IPersistable Create() => new DelayProcessor();

        internal static void RegisterType() {
            s4lo.ColorServices.Register(TypeNameKey, processorVersion, Create);
        }
    }

    /// <summary>
    /// Single-port filter that keeps its response as either a TransferFunction or a Spectrum. Each
    /// setter keeps one form and nulls the other. The complex overload multiplies by the transfer
    /// function and the vector overload by the spectrum, and each derives and caches its form from
    /// the other when it is missing.
    /// </summary>
    public class FilterProcessor : ProcessorBase, IProcessor, s4lo.IColorWriter {
        Signals.TransferFunction transferFunction;
        Signals.Spectrum spectrum;
        List<Output> outputs;
        List<Input> inputs;
        private static readonly s4lo.FormatVersion processorVersion = new s4lo.FormatVersion(1, 0);
        private const string TypeNameKey = "BRASATRA.SignalNetwork.SignalProcessors.Filter";
        private const string OutputsKey = "O";
        private const string InputsKey = "I";
        private const string TransferFunctionKey = "TF";
        private const string SpectrumKey = "TFU";
        public event Action Changed;
        readonly object syncRoot = new object();
        readonly S4.Core.ObjectId id = new S4.Core.ObjectId();

        /// <summary>
        /// Protected so a subclass and Create can build an empty instance for Load to fill.
        /// </summary>
        protected FilterProcessor() {
        }

        protected object SyncRoot {
            get {
                return this.syncRoot;
            }
        }

        public FilterProcessor(Signals.TransferFunction transferFunction) {
            this.transferFunction = transferFunction;
            this.outputs = new List<Output> { new Output("Filter Output") };
            this.inputs = new List<Input> { new Input("Filter Input") };
        }

        public FilterProcessor(Signals.Spectrum spectrum) {
            this.spectrum = spectrum;
            this.outputs = new List<Output> { new Output("Filter Output") };
            this.inputs = new List<Input> { new Input("Filter Input") };
        }

        /// <summary>
        /// The setter drops the spectrum, so the vector path derives it again. The getter converts
        /// a spectrum-only filter by cast and caches the result. It then returns a new
        /// TransferFunction constructed from the stored one, not the stored object itself.
        /// </summary>
        public virtual Signals.TransferFunction TransferFunction {
            set {
                lock (this.SyncRoot) {
                    this.transferFunction = value;
                    this.spectrum = null;
                }
                this.OnChanged();
            }
            get {
                if (this.transferFunction == null) {
                    this.transferFunction = (Signals.TransferFunction)this.spectrum;
                }
                return new Signals.TransferFunction(this.transferFunction);
            }
        }

        /// <summary>
        /// Write-only; setting a spectrum drops the transfer function, which the complex path or
        /// the TransferFunction getter later rebuilds by cast.
        /// </summary>
        public Signals.Spectrum Spectrum {
            set {
                lock (this.SyncRoot) {
                    this.spectrum = value;
                    this.transferFunction = null;
                }
                this.OnChanged();
            }
        }

        /// <summary>
        /// Uses the stored field as it is; for a filter set by Spectrum it is null until one of the
        /// conversions has run.
        /// </summary>
        public void CopyTransferFunctionTo(Signals.TransferFunction target) {
            target.CopyFrom(this.transferFunction);
        }

        private void OnChanged() {
            this.Changed?.Invoke();
        }
        public IList<Output> OutputPorts {
            get {
                return this.outputs.AsReadOnly();
            }
        }

        public IList<Input> InputPorts {
            get {
                return this.inputs.AsReadOnly();
            }
        }

        public virtual bool ProcessComplex(IList<Signals.ComplexSignal> inputSignals, IList<Signals.ComplexSignal> outputSignals) {
            lock (this.SyncRoot) {
                if (inputSignals.Count != 1) {
                    return false;
                }
                if (outputSignals.Count != 1) {
                    return false;
                }
                // Converts once and keeps the result, so later calls skip the cast.
                if (this.transferFunction == null) {
                    this.transferFunction = (Signals.TransferFunction)this.spectrum;
                }
                outputSignals[0].CopyFrom(inputSignals[0]);
                outputSignals[0].Multiply(this.transferFunction);
                return true;
            }
        }

        public bool ProcessComplex(IList<Signals.SignalVector> inputSignals, IList<Signals.SignalVector> outputSignals) {
            lock (this.SyncRoot) {
                if (inputSignals.Count != 1) {
                    return false;
                }
                if (outputSignals.Count != 1) {
                    return false;
                }
                // With only a transfer function held, it is unwrapped once and the result cached
                // as the spectrum. Any unwrap error above zero throws instead: an error of 0.0
                // caches the result, while 0.01 throws and leaves spectrum null, so the next call
                // tries again.
                if (this.spectrum == null) {
                    var unwrapped = this.transferFunction.Unwrap(out var unwrapError);
                    if (unwrapError > 0.0) {
                        throw new Exception("Filter was initialized with wrapped spectrum. Unwraping not possible due to low resolution. If you still want to use the filter with unwrapped signals either increase resolution of the TF or initialize the filter with an unwrapped tf! (Then you can control the unwrapping error yourself. This class defaults to zero error tolerance!)");
                    }
                    this.spectrum = unwrapped;
                }
                outputSignals[0].CopyFrom(inputSignals[0]);
                outputSignals[0].Multiply(this.spectrum);
                return true;
            }
        }

        public Signals.ResponseQuery QueryResponse(Input input, Signals.ComplexSignal signal, out bool found) {
            lock (this.SyncRoot) {
                found = false;
                return new Signals.ResponseQuery(double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Each form is read under its own key, and a read failure for either is swallowed because
        /// Save writes only the forms that are not null; loading fails only when neither could be
        /// read.
        /// </summary>
        public virtual void Load(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.LoadState context) {
            this.outputs = new List<Output>();
            s4lo.ColorServices.Read(this.outputs, state, prefix + "O", context);
            this.inputs = new List<Input>();
            s4lo.ColorServices.Read(this.inputs, state, prefix + "I", context);
            this.transferFunction = null;
            this.spectrum = null;
            try {
                this.transferFunction = (Signals.TransferFunction)s4lo.ColorServices.Read(state, prefix + TransferFunctionKey, context);
            } catch { }
            try {
                this.spectrum = (Signals.Spectrum)s4lo.ColorServices.Read(state, prefix + SpectrumKey, context);
            } catch { }
            if (this.transferFunction == null && this.spectrum == null) {
                throw new Exception("failed to load filter!");
            }
        }
        public S4.Core.ObjectId Id {
            get {
                return this.id;
            }
        }

        /// <summary>
        /// Virtual, like Descriptor, Load and Save, so a subclass can persist under its own name
        /// and format.
        /// </summary>
        public virtual string SerializationName {
            get {
                return TypeNameKey;
            }
        }

        public virtual s4lo.FormatVersion Descriptor {
            get {
                return processorVersion;
            }
        }

        /// <summary>
        /// A null form is not written, so after a conversion has cached the second form, both keys
        /// are saved.
        /// </summary>
        public virtual void Save(s4lo.IDataStore state, s4lo.KeyPath prefix, s4lo.SaveState writer) {
            s4lo.ColorServices.Write(this.outputs, state, prefix + "O", writer);
            s4lo.ColorServices.Write(this.inputs, state, prefix + "I", writer);
            if (this.transferFunction != null)
                s4lo.ColorServices.Write(this.transferFunction, state, prefix + TransferFunctionKey, writer);
            if (this.spectrum != null)
                s4lo.ColorServices.Write(this.spectrum, state, prefix + SpectrumKey, writer);
        }

        private static s4lo.IPersistable Create() => new FilterProcessor();

        internal static void RegisterType() {
            s4lo.ColorServices.Register(TypeNameKey, processorVersion, Create);
        }
    }
}
