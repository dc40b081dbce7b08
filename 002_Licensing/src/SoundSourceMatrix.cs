namespace Licensing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A simple implementation of a sound source input matrix.
    /// </summary>
    internal class SoundSourceMatrix : s4sin.IChangeNotifier, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter, IGridMover
    {
        /// <summary>
        /// The number of inputs in this matrix.
        /// </summary>
        public int InputCount
        {
            // The input count is the length of xdvz. Reads take the lock so they never see a
            // half-resized matrix.
            get { lock (syncRoot) return matrix.InputPorts.Count; }
            set
            {
                // Zero or negative counts are rejected before the lock is taken, so the matrix is
                // never resized to empty.
                if (value <= 0) throw new Exception("invalid input count : " + value.ToString());
                bool livevalschanged = false;
                lock (syncRoot)
                {
                    // Don't allow to make more input channels than there are sound sources. Tricky to reference in the other direction.
                    var newCount = Math.Min(value, matrix.OutputPorts.Count);
                    // A request that clamps to the current count changes nothing and raises no
                    // event.
                    if (newCount != matrix.InputPorts.Count)
                    {
                        matrix.ResizeInputs(newCount);
                        livevalschanged = true;
                        // Resizing drops or adds rows, so the routing is laid out again while
                        // still under the lock.
                        DistributeInputs();
                    }
                }
                // Events are raised after the lock is released, so handlers can read the matrix
                // again without blocking on it.
                if (livevalschanged) NotifyChangeEvents(ChangeFlags.RowCount | ChangeFlags.CellCount);
            }
        }

        /// <summary>
        /// The number of sound sources in the matrix
        /// </summary>
        public int OutputCount
        {
            get { lock (syncRoot) return matrix.OutputPorts.Count; }
            set
            {
                ChangeFlags changes = ChangeFlags.None;
                lock (syncRoot)
                {
                    if (matrix.OutputPorts.Count != value)
                    {
                        // When inputs and sources are equal, both grow or shrink together so that
                        // every source stays assigned.
                        if (matrix.InputPorts.Count == matrix.OutputPorts.Count)
                        {
                            var n = value; // Make sure all sources are assigned.
                            matrix.ResizePorts(n, n);
                            DistributeInputs();
                            changes |= ChangeFlags.RowCount | ChangeFlags.ColumnCount | ChangeFlags.CellCount;
                        }
                        else
                        {
                            var newInputCnt = value;
                            // The input count is capped at the new source count. Example: 5 inputs
                            // with 3 sources gives 3 inputs.
                            var newOuputCount = Math.Min(newInputCnt, matrix.InputPorts.Count);
                            if (newOuputCount != matrix.InputPorts.Count)
                            {
                                matrix.ResizePorts(newOuputCount, newInputCnt);
                                changes |= ChangeFlags.RowCount | ChangeFlags.ColumnCount;
                            }
                            else
                            {
                                // The input count is unaffected, so only the columns are resized.
                                matrix.ResizeOutputs(newInputCnt);
                                changes |= ChangeFlags.ColumnCount;
                            }
                            DistributeInputs();
                            changes |= ChangeFlags.CellCount;
                        }
                    }
                }
                // All the flags gathered above are raised together in one notice.
                if (changes != ChangeFlags.None) NotifyChangeEvents(changes);
            }
        }

        /// <summary>
        /// The underlying matrix
        /// </summary>
        public s4sin.IProcessor Matrix
        {
            get { return matrix; }
        }

        public s4si.DecibelLevel Evaluate(s4sin.Input ss, s4si.TransferFunction groups, out bool unconnected)
        {
            // The evaluation runs under the lock so that it never sees a resize in progress.
            lock (syncRoot)
                return new s4si.DecibelLevel(matrix.QueryResponse(ss, groups, out unconnected).Cost);
        }

        /// <summary>
        /// This changed enumerates the conditions of changes to the matrix
        /// </summary>
        [Flags]
        public enum ChangeFlags
        {
            None = 0x00,
            RowCount = 0x01,
            ColumnCount = 0x02,
            CellCount = 0x04,
        }

        /// <summary>
        /// This string is the key the type is registered and stored under. Changing it would stop
        /// saved data from loading.
        /// </summary>
        const string TypeName = "S4.Focus.Model.SoundSourceInputMatrix";
        const string RoutingMatrixXmlNodeName = "Matrix";

        s4sin.MatrixMxNProcessor matrix;

        readonly object syncRoot = new object();

        readonly EventRunner.ObjectId id = new EventRunner.ObjectId();
        public EventRunner.ObjectId Id { get { return id; } }

        public string SerializationName { get { return TypeName; } }

        private static readonly s4lo.FormatVersion version = new s4lo.FormatVersion(1, 0);

        public event Action<ChangeFlags> Changed;
        public event Action Refreshed;

        event Action s4sin.IChangeNotifier.Changed { add { Refreshed += value; } remove { Refreshed -= value; } }

        s4sin.IProcessor s4sin.IChangeNotifier.UnderlyingProcessor => matrix;

        /// <summary>
        /// This constructor is only for the factory, which creates an instance before LoadFrom
        /// fills in the matrix.
        /// </summary>
        private SoundSourceMatrix() { }

        public SoundSourceMatrix(int inputCnt, int outputCount)
        {
            matrix = new s4sin.MatrixMxNProcessor(inputCnt, outputCount);
            DistributeInputs();
        }

        /// <summary>
        /// Enumerates a list of input channels for a given output channel.
        /// </summary>
        /// <param name="outputIndex">the output index.</param>
        /// <returns>a list of input channels assigned to the given output.</returns>
        public ICollection<int> GetConnections(int outputIndex)
        {
            // This read does not take the lock.
            return matrix.GetConnections(outputIndex);
        }

        /// <summary>
        /// Removes an assignment of the given output to the given input.
        /// </summary>
        /// <param name="outputIndex">The output channel.</param>
        /// <param name="inputIndex">The input channel (usually a value returned by GetConnections).</param>
        /// <remarks>Raises a ChangeFlags.CellCount in case a change was made.</remarks>
        public void MoveDown(int outputIndex, int inputIndex)
        {
            bool changed = false;
            lock (syncRoot)
            {
                // A notice is raised only when the pair exists. A missing pair leaves the matrix
                // as it was and raises nothing.
                if (matrix.GetConnections(outputIndex).Contains(inputIndex))
                {
                    matrix.DisconnectOutput(inputIndex);
                    changed = true;
                }
            }
            if (changed) NotifyChangeEvents(ChangeFlags.CellCount);
        }

        /// <summary>
        /// Creates an assignment of the given output to the given input.
        /// </summary>
        /// <param name="outputIndex">The output channel.</param>
        /// <param name="inputIndex">The input channel.</param>
        /// <remarks>Raises a ChangeFlags.CellCount in case a change was made.</remarks>
        public void MoveUp(int outputIndex, int inputIndex)
        {
            bool changed = false;
            lock (syncRoot)
            {
                // A pair that already exists is not added twice and raises no notice.
                if (!matrix.GetConnections(outputIndex).Contains(inputIndex))
                {
                    matrix.Connect(outputIndex, inputIndex);
                    changed = true;
                }
            }
            if (changed) NotifyChangeEvents(ChangeFlags.CellCount);
        }

        /// <summary>
        /// Assigns all input channels to previously unassigned output channels.
        /// </summary>
        public void Redistribute()
        {
            lock (syncRoot)
            {
                DistributeInputs();
            }
            // This raises CellCount even when the layout comes out the same as before.
            NotifyChangeEvents(ChangeFlags.CellCount);
        }

        public s4lo.FormatVersion Descriptor
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Enumerates a connectivity matrx as a set of index pairs.
        /// </summary>
        /// <returns>The connectivity.</returns>
        public ConnectionSnapshot Snapshot()
        {
            lock (syncRoot)
            {
                // Rows are counted from xdvz and columns from xdwa. Both are read under the same
                // lock, so the sizes match the entries.
                var outputCnt = matrix.InputPorts.Count;
                var result = new List<ConnectionSnapshot.ConnectionEntry>();
                for (int i = 0; i < outputCnt; ++i)
                    foreach (var j in matrix.GetConnections(i)) result.Add(new ConnectionSnapshot.ConnectionEntry(i, j));
                return new ConnectionSnapshot(outputCnt, matrix.OutputPorts.Count, result);
            }
        }

        /// <summary>
        /// Sets the connectivity matrix from a set of index pairs.
        /// </summary>
        /// <param name="pairs">The pairs to set. Each pair is interpreted as assignment of the given output channel.</param>
        public void Apply(ConnectionSnapshot pairs)
        {
            bool matrixchanged = false;
            // A different row count counts as a change without comparing cells. The comparison
            // that follows runs without taking the lock.
            if (pairs.InputCount != matrix.InputPorts.Count) matrixchanged = true;
            else
            {
                Dictionary<int, int> outputs = new Dictionary<int, int>();
                foreach (var i in pairs.GetConnections())
                {
                    // Each key keeps only the last row seen for it, so a key listed twice compares
                    // only its final row.
                    outputs[i.OutputIndex] = i.InputIndex;
                    if (i.OutputIndex < matrix.OutputPorts.Count)
                    {
                        if (!matrix.GetConnections(i.InputIndex).Contains(i.OutputIndex))
                        {
                            matrixchanged = true;
                            break;
                        }
                        matrix.Connect(i.InputIndex, i.OutputIndex);
                    }
                }
                // Any assigned cell whose key is missing from the snapshot, or maps to a different
                // row, marks the matrix as changed.
                for (int outputIndex = 0; outputIndex < matrix.InputPorts.Count; ++outputIndex)
                {
                    foreach (int assignedInputIndex in matrix.GetConnections(outputIndex))
                    {
                        int listOutsideInput;
                        if (outputs.TryGetValue(assignedInputIndex, out listOutsideInput))
                        {
                            if (listOutsideInput != outputIndex) // diff found
                            {
                                matrixchanged = true;
                                break;
                            }
                        }
                        else // diff found, we don't have this input assinged at all
                        {
                            matrixchanged = true;
                            break;
                        }
                    }
                }
            }
            // When nothing differs, the method returns here and no event is raised.
            if (!matrixchanged) return;

            var changed = ChangeFlags.CellCount;
            lock (syncRoot)
            {
                for (int i = 0; i < matrix.OutputPorts.Count; ++i)
                    matrix.DisconnectOutput(i);
                // Rows are resized only after clearing and before the pairs are re-added, so that
                // indexes beyond the old size are valid.
                if (pairs.InputCount != matrix.InputPorts.Count)
                {
                    matrix.ResizeInputs(pairs.InputCount);
                    changed |= ChangeFlags.RowCount;
                }
                foreach (var i in pairs.GetConnections())
                    if (i.OutputIndex < matrix.OutputPorts.Count)
                        matrix.Connect(i.InputIndex, i.OutputIndex);
            }
            NotifyChangeEvents(changed); // sent only once.

        }

        public void Load(s4lo.IDataStore reader, s4lo.KeyPath key, s4lo.LoadState context)
        {
            // This replaces the matrix outright, without the lock and without raising a notice.
            matrix = (s4sin.MatrixMxNProcessor)s4lo.ColorServices.Read(reader, key + RoutingMatrixXmlNodeName, context);
        }

        public void Save(s4lo.IDataStore reader, s4lo.KeyPath key, s4lo.SaveState writer)
        {
            s4lo.ColorServices.Write(matrix, reader, key + RoutingMatrixXmlNodeName, writer);
        }

        private void DistributeInputs()
        {
            // Distribute remaining inputs across outputs.
            var inputCount = matrix.InputPorts.Count;
            var outputCount = matrix.OutputPorts.Count;
            if (inputCount == 0 || outputCount == 0) return;
            // Inputs are spread over outputs in near-equal blocks. Example: 7 outputs and 3 inputs
            // give devider 2 and cnt 1. Input 0 gets outputs 0 to 2, input 1 gets outputs 3 and 4,
            // and input 2 gets outputs 5 and 6.
            var devider = outputCount / inputCount;
            var cnt = outputCount - inputCount * devider;
            // The first cnt inputs each take devider + 1 outputs.
            for (int outputIndex = 0; outputIndex < (devider + 1) * cnt; ++outputIndex)
            {
                var inputIndex = outputIndex / (devider + 1);
                matrix.Connect(inputIndex, outputIndex);
            }

            // The remaining outputs go devider at a time to the inputs from cnt onwards. If
            // outputs are fewer than inputs, devider is 0, this loop runs no passes, and each of
            // the first outputCount inputs gets one output.
            for (int inputIndex = 0; inputIndex < outputCount - (devider + 1) * cnt; ++inputIndex)
            {
                var outputIndex = cnt + inputIndex / devider;
                matrix.Connect(outputIndex, inputIndex + (devider + 1) * cnt);
            }
        }

        void NotifyChangeEvents(ChangeFlags changes)
        {
            // Refreshed is always raised before Changed. Each delegate is copied first so that a
            // concurrent unsubscribe cannot leave it null.
            var dh = Refreshed;
            if (dh != null) dh();
            var dl = Changed;
            if (dl != null) dl(changes);
        }

        internal static void Register()
        {
            // This must run before loading, so that the store can create instances under TypeName.
            s4lo.ColorServices.Register(TypeName, version, new s4lo.ColorFactoryDelegate(CreateInstance));
        }

        private static s4lo.IPersistable CreateInstance()
        {
            return new SoundSourceMatrix();
        }
    }
}
