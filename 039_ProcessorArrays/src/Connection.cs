/*
 * Wires signal-processing blocks together through Output and Input ports and stores the resulting
 * graph. A Connection joins one block's Output to another block's Input and sets a back-reference
 * on both ports. ConnectionFactory.Create keeps each port on at most one connection by detaching
 * old links before it builds a new one. Each persistable type writes its fields under short keys
 * and registers a parameterless factory, and NetworkInitializer.Register runs all of those
 * registrations once. NetworkSolver walks the graph downstream from a block, running each block on
 * trial signals and keeping the lowest-cost ResponseQuery. CopyOnShare counts the expected readers
 * of one value and clones it for them.
 */
namespace ProcessorArrays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Signals;
    using OM = s4lo;
    using TP = S4.Core;

    /// <summary>
    /// Links one source Output to one target Input. The ports point back to it through
    /// ConnectedConnection and ConnectedOutput, and ConnectionFactory checks those references to
    /// find existing links.
    /// </summary>
    public class Connection : OM.IColorWriter
    {
        /// <summary>
        /// Stored under key L. It is set to empty on construction and has no public accessor in
        /// this class.
        /// </summary>
        string label;

        public IProcessor SourceBlock { get; private set; }
        public IProcessor TargetBlock { get; private set; }
        public Output Output { get; private set; }
        public Input Input { get; private set; }

        readonly TP.ObjectId id = new TP.ObjectId();
        /// <summary>
        /// Used only by Factory during loading. All four references stay null until Load fills
        /// them, and id keeps the value from its field initializer.
        /// </summary>
        private Connection() { }
        /// <summary>
        /// Internal, so code outside the assembly goes through ConnectionFactory.Create, which
        /// frees ports already in use first. Calling this directly on a busy port overwrites that
        /// port's back-reference and leaves the old connection's own references in place.
        /// </summary>
        internal Connection(IProcessor sourceBlock, Output output, IProcessor targetBlock, Input input)
        {
            id = new TP.ObjectId();

            this.SourceBlock = sourceBlock;
            this.Output = output;
            this.TargetBlock = targetBlock;
            this.Input = input;
            // Setting the reference on both ports makes the link visible from either side.
            // NetworkSolver follows Output.ConnectedConnection, and Create compares the two
            // back-references.
            this.Output.ConnectedConnection = this;
            this.Input.ConnectedOutput = this;
            label = "";
        }
        /// <summary>
        /// Clears the ports' back-references while Output and Input are still set, then drops all
        /// four references. Reversing that order would dereference null ports. The ports and blocks
        /// stay usable for new connections.
        /// </summary>
        internal void Detach()
        {
            this.Output.ConnectedConnection = null;
            this.Input.ConnectedOutput = null;
            this.SourceBlock = null;
            this.Output = null;
            this.TargetBlock = null;
            this.Input = null;
        }
        #region serialization

        #region for serialization only

        /// <summary>
        /// Reads the same keys that Save writes. It sets only this object's references, not the
        /// back-references on the ports; the Input and Output Load methods read those for
        /// themselves from their own key C.
        /// </summary>
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            reader.Read(path + XL, out label, "");
            this.Output = (Output)OM.ColorServices.Read(reader, path + XO, rm);
            this.Input = (Input)OM.ColorServices.Read(reader, path + XI, rm);
            this.TargetBlock = (IProcessor)OM.ColorServices.Read(reader, path + XSi, rm);
            this.SourceBlock = (IProcessor)OM.ColorServices.Read(reader, path + XSo, rm);
        }

        #endregion

        public TP.ObjectId Id
        {
            get { return id; }
        }

        public string SerializationName
        {
            get { return XCONN; }
        }

        public OM.FormatVersion Descriptor
        {
            get { return VERSION; }
        }


        /// <summary>
        /// Both blocks are cast to IColorWriter, so every block used in a connection has to
        /// implement it or saving throws InvalidCastException.
        /// </summary>
        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            writer.Write(path + XL, this.label);
            OM.ColorServices.Write(this.Output, writer, path + XO, rm);
            OM.ColorServices.Write(this.Input, writer, path + XI, rm);
            OM.ColorServices.Write((OM.IColorWriter)this.TargetBlock, writer, path + XSi, rm);
            OM.ColorServices.Write((OM.IColorWriter)this.SourceBlock, writer, path + XSo, rm);
        }
        /// <summary>
        /// SerializationName returns this constant, and Register receives it together with VERSION,
        /// so both use the same name.
        /// </summary>
        const string XCONN = "BRASATRA.SignalNetwork.Connection";

        /// <summary>
        /// Called from NetworkInitializer.Register. The factory creates an empty Connection, which
        /// Load then fills.
        /// </summary>
        internal static void RegisterConnectionType()
        {
            OM.ColorServices.Register(XCONN, VERSION, new OM.ColorFactoryDelegate(Factory));
        }

        private static OM.IPersistable Factory()
        {
            return new Connection();
        }

        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);

        #endregion

        const string XL = "L";

        const string XI = "I";
        const string XO = "O";
        const string XSi = "Si";
        const string XSo = "So";
    }
    /// <summary>
    /// A block's input port. ConnectedOutput holds the Connection feeding it, or null when the port
    /// is unconnected.
    /// </summary>
    public class Input : OM.IColorWriter
    {
        string label;
        Connection connection;
        const string XINP = "BRASATRA.SignalNetwork.Input";

        public string Label { get { return label; } set { label = value; } }
        public Connection ConnectedOutput { get { return connection; } set { connection = value; } }

        readonly TP.ObjectId id = new TP.ObjectId();
        /// <summary>
        /// Used by Factory. The label and connection stay null until Load runs.
        /// </summary>
        private Input() { }
        public Input(string label)
        {
            id = new TP.ObjectId();

            this.Label = label;

            this.ConnectedOutput = null;
        }

        #region serialization

        #region for serialization only

        /// <summary>
        /// The label falls back to "In" when it is missing. Any exception from reading key C is
        /// swallowed, which leaves ConnectedOutput as it was; on an instance made by Factory, that
        /// is null.
        /// </summary>
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            reader.Read(path + XL, out label, "In");
            try
            {
                this.ConnectedOutput = (Connection)OM.ColorServices.Read(reader, path + XC, rm);
            }
            catch { }
        }

        #endregion

        public TP.ObjectId Id
        {
            get { return id; }
        }

        public string SerializationName
        {
            get { return XINP; }
        }

        public OM.FormatVersion Descriptor
        {
            get { return VERSION; }
        }

        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            writer.Write(path + XL, this.label);
            // Key C is written only for a connected input, and Load does not require reading it to
            // succeed.
            if (this.ConnectedOutput != null)
                OM.ColorServices.Write(this.ConnectedOutput, writer, path + XC, rm);
        }

        internal static void RegisterInputType()
        {
            OM.ColorServices.Register(XINP, VERSION, new OM.ColorFactoryDelegate(Factory));
        }

        private static OM.IPersistable Factory()
        {
            return new Input();
        }

        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);

        #endregion

        const string XL = "L";
        const string XC = "C";
    }
    public static class NetworkInitializer
    {
        /// <summary>
        /// Registers the factories on the first call only. The done flag is set before the
        /// registrations run, so every later call returns at once, even if an earlier call stopped
        /// part-way because one of them threw.
        /// </summary>
        public static void Register()
        {
            if (!done)
            {
                done = true;
                DelayProcessor.RegisterType();
                FilterProcessor.RegisterType();
                ResamplingFilterProcessor.RegisterType2();
                GainProcessor.RegisterType();
                Matrix1xNProcessor.RegisterType();
                Connection.RegisterConnectionType();
                Input.RegisterInputType();
                Output.RegisterOutputType();
                MatrixMxNProcessor.RegisterType();
                ChangeableFilter.RegisterFilterType();
                ChangeableDelay.RegisterDelayType();
                ChangeableGain.RegisterGainType();
                ChangeableMatrix1xN.RegisterMatrixType();

                ContinuousFilterProcessor.RegisterType();

                Signals.SignalTypes.Register();

            }
        }

        private static bool done;

    }
    /// <summary>
    /// A block's output port. ConnectedConnection holds the Connection it feeds, or null when the
    /// port is unconnected.
    /// </summary>
    public class Output : OM.IColorWriter
    {
        string label;
        Connection connection;
        const string XOUT = "BRASATRA.SignalNetwork.Output";

        public string Label { get { return label; } set { label = value; } }
        public Connection ConnectedConnection { get { return connection; } set { connection = value; } }

        readonly TP.ObjectId id = new TP.ObjectId();

        /// <summary>
        /// Used by Factory. The label and connection stay null until Load runs.
        /// </summary>
        private Output() { }

        public Output(string label)
        {
            id = new TP.ObjectId();
            this.Label = label;
        }

        #region serialization

        #region for serialization only

        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            // Like Input.Load, the label defaults to "In" when missing. A failed read of key C is
            // swallowed, which leaves the connection null on an instance made by Factory.
            reader.Read(path + XL, out label, "In");
            try
            {
                this.connection = (Connection)OM.ColorServices.Read(reader, path + XC, rm);
            }
            catch { }
        }

        #endregion

        public TP.ObjectId Id
        {
            get { return id; }
        }

        public string SerializationName
        {
            get { return XOUT; }
        }

        public OM.FormatVersion Descriptor
        {
            get { return VERSION; }
        }


        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            writer.Write(path + XL, this.label);
            // An unconnected output writes only its label.
            if (this.connection != null)
                OM.ColorServices.Write(this.connection, writer, path + XC, rm);
        }

        internal static void RegisterOutputType()
        {
            OM.ColorServices.Register(XOUT, VERSION, new OM.ColorFactoryDelegate(Factory));
        }

        private static OM.IPersistable Factory()
        {
            return new Output();
        }

        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);

        #endregion
        const string XL = "L";
        const string XC = "C";
    }
    public static class ConnectionFactory
    {
        #region connection
        /// <summary>
        /// creates a new unique connection, if not already existent
        /// </summary>
        public static Connection Create(IProcessor sourceBlock, Output output, IProcessor targetBlock, Input input)
        {
            // Only the ports are compared. When this output and this input already share one
            // connection, it is returned unchanged, even if sourceBlock or targetBlock differ from
            // the blocks it stores.
            if (output.ConnectedConnection != null && input.ConnectedOutput == output.ConnectedConnection) return output.ConnectedConnection;

            // if the connection is already in use, free it
            if (output.ConnectedConnection != null) Destroy(output.ConnectedConnection);
            // At this point the input's connection cannot be the output's, because the shared case
            // returned above. Example: O1 feeds I1 and O2 feeds I2. Create(…, O1, …, I2) detaches
            // O1→I1 and O2→I2, which frees I1 and O2, and then links O1 to I2.
            if (input.ConnectedOutput != null) Destroy(input.ConnectedOutput);
            return new Connection(sourceBlock, output, targetBlock, input);
        }

        /// <summary>
        /// removes an existing connection
        /// </summary>
        public static bool Destroy(Connection connection)
        {
            if (connection == null) return false;
            connection.Detach();
            return true;
        }
        #endregion

    }
    /// synchronized buffer
    public class CopyOnShare<T> where T : class, System.ICloneable
    {
        private T val;
        /// <summary>
        /// Number of Read or Done calls still expected. Each Read and each Done takes one off, and
        /// Raise adds to it.
        /// </summary>
        private int refs;
        /// <summary>
        /// Set when a first Read begins and cleared when refs reaches zero. While it is set,
        /// further Reads clone without waiting.
        /// </summary>
        private bool concurrent;
        private readonly object mon = new object();
        public CopyOnShare(int refs, T val)
        {
            this.refs = refs;
            this.val = val;
        }
        public CopyOnShare()
        {
            this.refs = 0;
        }
        /// <summary>
        /// Replaces the value and the count without taking the lock and without checking for reads
        /// in progress.
        /// </summary>
        public void Set(int counter, T val)
        {
            this.refs = counter;
            this.val = val;
        }
        /// <summary>
        /// Rearms the count only when no reads are owed and none is in progress; otherwise it
        /// returns false and leaves refs alone. The value is not replaced.
        /// </summary>
        public bool Set(int counter)
        {
            if (refs != 0 || concurrent) return false;
            refs = counter;
            return true;
        }
        public T Read()
        {
            System.Threading.Monitor.Enter(mon);
            try
            {

            // check if concurrent readers are present
            if (concurrent)
            { // clone and return
                // A first reader is already waiting or has finished, so this reader takes a copy.
                // Each copy uses up one expected read, and the Pulse wakes the waiting first
                // reader so it rechecks refs.
                T result = (T)val.Clone();

                // store one less change, the clone left
                refs--;
                if (refs == 0) concurrent = false;

                System.Threading.Monitor.Pulse(mon);
                System.Threading.Monitor.Exit(mon);

                return result;
            }
            // prevRefs starts one above refs, so the loop waits at least once whenever more than
            // one read is owed. It keeps waiting, 10 ms at a time with the lock released, while
            // refs is above one and changed during the last wait. Example: with refs at 3, two
            // other readers clone during the waits, refs drops 3→2→1, the loop ends, and this
            // reader takes the original.
            int prevRefs = refs + 1;
            concurrent = true;
            while ((refs > 1) && (refs != prevRefs)) { prevRefs = refs; System.Threading.Monitor.Wait(mon, 10); }

            // store one less change, used for this read
            refs--;
            // This was the last expected read, so the original object is handed over without
            // cloning and val is cleared.
            if (refs == 0)
            {
                T result = val;
                val = null;
                concurrent = false;
                System.Threading.Monitor.Exit(mon);
                return result;
            }
            else
            {
                // Reads are still owed, so this reader gets a copy and the original stays for
                // them. concurrent stays true, so the remaining readers clone without waiting.
                T result = (T)val.Clone();
                System.Threading.Monitor.Pulse(mon);
                System.Threading.Monitor.Exit(mon);
                return result;
            }
            }
            finally
            {
                // Every path above exits explicitly before it returns. This releases the lock only
                // when that did not happen, for example when Clone throws.
                if (System.Threading.Monitor.IsEntered(mon))
                    System.Threading.Monitor.Exit(mon);
            }

        }
        /// <summary>
        /// Returns val without the lock and without counting as a read. It is null after a waiting
        /// first Read has taken the original, or when no value was ever set.
        /// </summary>
        public T Peek()
        {
            return val;
        }
        /// <summary>
        /// For a consumer that will not read: it counts that consumer off and pulses, so a first
        /// reader in the wait loop sees refs change.
        /// </summary>
        public void Done()
        {
            lock (mon)
            {
                refs--;
                System.Threading.Monitor.Pulse(mon);
            }
        }
        /// <summary>
        /// Unlike Done, this does not pulse, so a waiting reader sees the new count only when its
        /// 10 ms wait times out.
        /// </summary>
        public void Raise(int amount)
        {
            lock (mon)
            {
                refs += amount;
            }
        }
    }
    public static class NetworkSolver
    {
        /// <summary>
        /// Searches from processor, fed signal on input, through every block reachable downstream,
        /// and returns the ResponseQuery with the lowest Cost it finds.
        /// </summary>
        public static ResponseQuery CreateSummingMatrix(IProcessor processor, Input input, ComplexSignal signal)
        {
            return CreateSummingMatrix(processor, new List<Input>() { input }, new List<ComplexSignal>() { signal });
        }
        /// <summary>
        /// Queries this block, runs it to produce output signals, then recurses once for each
        /// downstream block. Recursion stops at a block with no output ports or with no connected
        /// outputs.
        /// </summary>
        private static ResponseQuery CreateSummingMatrix(IProcessor processor, IList<Input> inputs, IList<ComplexSignal> signals)
        {
            Dictionary<Input, ComplexSignal> usedSignals;
            ResponseQuery best = CreateSummingMatrix(processor, inputs, signals, out usedSignals);

            IEnumerable<Output> outputs = processor.OutputPorts;
            if (!outputs.Any())
                return best;

            // group the connected inputs by the block they lead to
            Dictionary<IProcessor, List<InputIndexPair>> branches = new Dictionary<IProcessor, List<InputIndexPair>>();
            // i counts every output, connected or not, so it stays the output's position in
            // OutputPorts and can index outputSignals. Example: O0→Q.a, O1 unconnected and O2→Q.b
            // give branches {Q: [(a,0),(b,2)]}, so Q is searched with signals [out0, out2].
            int i = 0;
            foreach (Output output in outputs)
            {
                Connection connection = output.ConnectedConnection;
                if (connection != null)
                {
                    // Grouping means a target fed by several outputs of this block is searched
                    // once, with all of those inputs together.
                    if (branches.ContainsKey(connection.TargetBlock))
                        branches[connection.TargetBlock].Add(new InputIndexPair(connection.Input, i));
                    else
                        branches[connection.TargetBlock] = new List<InputIndexPair>() { new InputIndexPair(connection.Input, i) };
                }
                i++;
            }

            // signals[0] sets the length of every signal built here, and the public overload
            // always passes one signal. defaultSignal is a single shared instance given to each
            // input port that received no signal.
            ComplexSignal defaultSignal = new ComplexSignal(signals[0].Length);
            if (branches.Count <= 0)
                return best;

            List<ComplexSignal> outputSignals = new List<ComplexSignal>(Enumerable.Range(0, processor.OutputPorts.Count()).Select(n => new ComplexSignal(signals[0].Length)));
            // Ports are matched through usedSignals, which is keyed by the Input objects passed
            // in, so ports not among those inputs get defaultSignal.
            List<ComplexSignal> inputSignals = processor.InputPorts.Select(port => usedSignals.TryGetValue(port, out ComplexSignal used) ? used : defaultSignal).ToList();
            // Runs this block once on all its inputs. The branches below take their signals from
            // outputSignals, which has one entry per output port.
            processor.ProcessComplex(inputSignals, outputSignals);

            // follow each downstream branch
            foreach (KeyValuePair<IProcessor, List<InputIndexPair>> branch in branches)
            {
                List<Input> branchInputs = new List<Input>(branch.Value.Select(pair => pair.Input));
                List<ComplexSignal> branchSignals = new List<ComplexSignal>(branch.Value.Select(pair => outputSignals[pair.Index]));

                ResponseQuery trial = CreateSummingMatrix(branch.Key, branchInputs, branchSignals);
                // Only a strictly lower Cost replaces best, so on a tie the earlier result is
                // kept, and this block's own result comes first.
                if (trial.Cost < best.Cost)
                    best = trial;
            }
            return best;
        }
        private static ResponseQuery CreateSummingMatrix(IProcessor processor, IList<Input> inputs, IList<ComplexSignal> signals, out Dictionary<Input, ComplexSignal> usedSignals)
        {

            // The starting candidate, built from double.MaxValue, is what gets returned when no
            // query reports ok.
            ResponseQuery best = new ResponseQuery(double.MaxValue);

            usedSignals = new Dictionary<Input, ComplexSignal>();

            for (int i = 0; i < inputs.Count; i++)
            {
                // Recorded before querying, so a signal feeds ProcessComplex even when its query
                // is not ok. If the same input appears twice, the later signal wins.
                usedSignals[inputs[i]] = signals[i];
                ResponseQuery tryThis;
                bool ok;

                // Each input is queried on its own. A result is kept only when ok is set and its
                // Cost is strictly lower.
                tryThis = processor.QueryResponse(inputs[i], signals[i], out ok);
                if (ok && tryThis.Cost < best.Cost)
                    best = tryThis;
            }

            return best;
        }
        /// <summary>
        /// Pairs a downstream Input with the index of the output that feeds it.
        /// </summary>
        private class InputIndexPair
        {
            private readonly Input input;
            private readonly int index;

            public Input Input { get { return input; } }
            public int Index { get { return index; } }

            public InputIndexPair(Input input, int index)
            {
                this.input = input;
                this.index = index;
            }

        }
    }
    /// <summary>
    /// Wraps a DelayProcessor so that setting DelayTime raises Changed. Save and Load store only
    /// the wrapped processor, under key D.
    /// </summary>
    public class ChangeableDelay : IChangeNotifier, OM.IColorWriter
    {
        private DelayProcessor delayF;
        const string XNAME = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableDelay";

        public event Action Changed;
        public ChangeableDelay()
        {
            delayF = new DelayProcessor(0.0);
        }
        /// <summary>
        /// Used by Factory. delayF stays null until Load assigns it.
        /// </summary>
        private ChangeableDelay(bool releaseDesignerSafeConstructor) { }
        public IProcessor UnderlyingProcessor { get { return delayF; } }

        /// <summary>
        /// Raises Changed on every set, even when the value is unchanged.
        /// </summary>
        public double DelayTime { get { return delayF.DelayTime; } set { delayF.DelayTime = value; OnChanged(); } }

        private void OnChanged()
        {
            Changed?.Invoke();
        }


        #region serialization
        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            // Replaces the processor without raising Changed.
            delayF = (DelayProcessor)OM.ColorServices.Read(reader, path + XD, rm);
        }
        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            OM.ColorServices.Write((OM.IColorWriter)delayF, writer, path + XD, rm);
        }
        const string XD = "D";

        private readonly TP.ObjectId id = new TP.ObjectId();
        public TP.ObjectId Id { get { return id; } }
        public string SerializationName { get { return XNAME; } }
        public OM.FormatVersion Descriptor { get { return VERSION; } }
        #endregion
        internal static void RegisterDelayType()
        {
            OM.ColorServices.Register(XNAME, VERSION, new OM.ColorFactoryDelegate(Factory));
        }
        private static OM.IPersistable Factory()
        {
            return new ChangeableDelay(true);
        }
    }

    /// <summary>
    /// Changed fires when the Filter property is replaced and also when the wrapped filter raises
    /// its own Changed, because the wrapper subscribes to it.
    /// </summary>
    public class ChangeableFilter : IChangeNotifier, OM.IColorWriter
    {
        private FilterProcessor filter;
        const string XNAME = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableFilter";

        public event Action Changed;
        private ChangeableFilter()
        {
        }
        public ChangeableFilter(FilterProcessor filter)
        {
            this.filter = filter;
            this.filter.Changed += OnFilterChanged;
        }
        private void OnFilterChanged()
        {
            OnChanged();
        }
        public IProcessor UnderlyingProcessor { get { return filter; } }

        /// <summary>
        /// Moves the subscription from the old filter to the new one, so only the current filter's
        /// changes are forwarded. Assigning the same instance does nothing.
        /// </summary>
        public FilterProcessor Filter { get { return filter; } set { if (value != filter) { filter.Changed -= OnFilterChanged; filter = value; filter.Changed += OnFilterChanged; OnChanged(); } } }

        private void OnChanged()
        {
            Changed?.Invoke();
        }



        #region serialization
        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            filter = (FilterProcessor)OM.ColorServices.Read(reader, path + XF, rm);
            // Subscribes to the loaded filter, because the private constructor used by Factory
            // subscribed to nothing.
            filter.Changed += OnFilterChanged;
        }
        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            OM.ColorServices.Write((OM.IColorWriter)filter, writer, path + XF, rm);
        }
        const string XF = "F";
        private readonly TP.ObjectId id = new TP.ObjectId();
        public TP.ObjectId Id { get { return id; } }
        public string SerializationName { get { return XNAME; } }
        public OM.FormatVersion Descriptor { get { return VERSION; } }
        #endregion
        internal static void RegisterFilterType()
        {
            OM.ColorServices.Register(XNAME, VERSION, new OM.ColorFactoryDelegate(Factory));
        }
        private static OM.IPersistable Factory()
        {
            return new ChangeableFilter();
        }
    }

    /// <summary>
    /// Works like ChangeableDelay, but for a GainProcessor that starts at gain 1.0. The GainValue
    /// setter raises Changed every time it is set.
    /// </summary>
    public class ChangeableGain : IChangeNotifier, OM.IColorWriter
    {
        private GainProcessor gain;
        const string XNAME = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableGain";

        public event Action Changed;
        public ChangeableGain()
        {
            gain = new GainProcessor(new Signals.GainValue(1.0));
        }
        private ChangeableGain(bool releaseDesignerSafeConstructor) { }
        public IProcessor UnderlyingProcessor { get { return gain; } }

        public Signals.GainValue GainValue { get { return gain.Gain; } set { gain.Gain = value; OnChanged(); } }

        private void OnChanged()
        {
            Changed?.Invoke();
        }


        #region serialization
        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            // Replaces the processor without raising Changed.
            gain = (GainProcessor)OM.ColorServices.Read(reader, path + XG, rm);
        }
        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            OM.ColorServices.Write((OM.IColorWriter)gain, writer, path + XG, rm);
        }
        const string XG = "G";
        private readonly TP.ObjectId id = new TP.ObjectId();
        public TP.ObjectId Id { get { return id; } }
        public string SerializationName { get { return XNAME; } }
        public OM.FormatVersion Descriptor { get { return VERSION; } }
        #endregion
        internal static void RegisterGainType()
        {
            OM.ColorServices.Register(XNAME, VERSION, new OM.ColorFactoryDelegate(Factory));
        }
        private static OM.IPersistable Factory()
        {
            return new ChangeableGain(true);
        }
    }

    /// <summary>
    /// Wraps a Matrix1xNProcessor. Only OutputCount changes made through this wrapper raise
    /// Changed.
    /// </summary>
    public class ChangeableMatrix1xN : IChangeNotifier, OM.IColorWriter
    {
        private Matrix1xNProcessor matrix;
        const string XNAME = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableMatrix1xN";

        private ChangeableMatrix1xN() { }
        public ChangeableMatrix1xN(int inputs)
        {
            matrix = new Matrix1xNProcessor(inputs);
        }

        private void OnChanged()
        {
            Changed?.Invoke();
        }
        public int OutputCount
        {
            get { return matrix.OutputPorts.Count; }
            set
            {
                // Resizes and raises Changed only when the count differs, whereas the delay and
                // gain setters raise on every set.
                if (matrix.OutputPorts.Count != value)
                {
                    matrix.ResizeOutputs(value);
                    OnChanged();
                }
            }
        }
        public event Action Changed;

        public IProcessor UnderlyingProcessor { get { return matrix; } }

        #region serialization
        static readonly OM.FormatVersion VERSION = new OM.FormatVersion(1, 0);
        public void Load(OM.IDataStore reader, OM.KeyPath path, OM.LoadState rm)
        {
            // Replaces the matrix without raising Changed. The private constructor leaves it null
            // until this runs.
            matrix = (Matrix1xNProcessor)OM.ColorServices.Read(reader, path + XM, rm);
        }
        public void Save(OM.IDataStore writer, OM.KeyPath path, OM.SaveState rm)
        {
            OM.ColorServices.Write((OM.IColorWriter)matrix, writer, path + XM, rm);
        }
        const string XM = "M";
        private readonly TP.ObjectId id = new TP.ObjectId();
        public TP.ObjectId Id { get { return id; } }
        public string SerializationName { get { return XNAME; } }
        public OM.FormatVersion Descriptor { get { return VERSION; } }
        #endregion
        internal static void RegisterMatrixType()
        {
            OM.ColorServices.Register(XNAME, VERSION, new OM.ColorFactoryDelegate(Factory));
        }
        private static OM.IPersistable Factory()
        {
            return new ChangeableMatrix1xN();
        }
    }
}
