/*
 * Keeps an audio processing network and its filter state. A filter bank feeds a gain, then a
 * one-to-many matrix that fans out to per-channel filters, then a routing matrix, each indexer's
 * node, and finally the project's inputs. Stored filter sets each hold responses, a routing
 * snapshot and optimizer settings. A mode decides whether the filters carry a flat response, the
 * active set, or are left alone. Every mutation runs through RunChange, which holds syncRoot,
 * collects ChangeKind flags and raises Changed once after the lock is released.
 */
using Matrices = Equalizer.Model;
using SignalProc = Signals;
using LoadSave = s4lo;
using LocationICs = s4sogll;
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal class SoundSourceNetwork
    {
        /// <summary>
        /// Key suffixes are appended to the KeyPath given to Load and Save, and Load reads by the
        /// same names. Renaming one makes data written under the old name unreadable by that key.
        /// </summary>
        public static class SoundSourceNetworkKeys
        {
            public const string TypeNameKey = "S4.Focus.Model.SoundSourceNetwork";
            public const string MaxPowerGainKey = "MaxPowerGain";
            public const string InMatrixKey = "InMatrix";
            public const string DelaysKey = "Delays";
            public const string GainsKey = "Gains";
            public const string OutputFilterKey = "OutputFilter";
            public const string SoundSourceInMatrixKey = "SoundSourceInMatrix";
            public const string FiltersKey = "Filters";
            public const string SoundSourceKey = "SoundSource";
            public const string FrequenciesKey = "Frequencies";
            public const string BypassKey = "Bypass";
            public const string FilterSetsKey = "FilterSets";
            public const string ActiveFilterSetKey = "ActiveFilterSet";
            public const string OptSettingsKey = "OptSettings";
            public const string ActiveFilterModeKey = "ActiveFilterMode";
            public const string VeqKey = "VEQ";

            public static LoadSave.FormatVersion Version
            {
                get { return version; }
            }

            /// <summary>
            /// Format version 1.0, exposed through the outer class's static Version property.
            /// </summary>
            private static readonly LoadSave.FormatVersion version = new LoadSave.FormatVersion(1, 0);
        }

        /// <summary>
        /// Each instance gets its own new ObjectId at construction; it is neither saved nor loaded.
        /// </summary>
        private readonly EventRunner.ObjectId id = new EventRunner.ObjectId();
        private s4sin.ChangeableGain maxPowerGain;
        private Matrices.FilterBank veq;
        private s4sin.ChangeableMatrix1xN inputMatrix;
        /// <summary>
        /// Lock held by RunChange and by the locked getters (FilterResponses, Mode, FilterSetNames,
        /// ActiveFilterSetId) around mode, filter-set and change-flag state.
        /// </summary>
        private readonly object syncRoot = new object();
        private List<IIndexer> indexers;
        private SoundSourceMatrix matrix;
        private s4sin.ProcessorArray<s4sin.ChangeableFilter> filters;
        private IAudioProject project;
        private SignalProc.SignalContext filterTemplate;
        /// <summary>
        /// Flags accumulated by AddChange during one RunChange. They are cleared at its start and
        /// read just before its lock is released.
        /// </summary>
        private ChangeKind changes;
        private OptimizerSettings optSettings;
        private SignalProc.TransferFunction bypassResponse;
        private List<FilterSet> filterSets;
        private FilterSet activeFilterSet;
        private FilterMode mode;
        /// <summary>
        /// Backing delegate for the Changed event. It is updated by compare-exchange in the
        /// accessors and read once per raise in RaiseChanged.
        /// </summary>
        private Action<ChangeKind> changed;

        /// <summary>
        /// Sets only the indexers. Every other field stays null or default until Load reads it from
        /// a store.
        /// </summary>
        public SoundSourceNetwork(IEnumerable<IIndexer> sourceIndexers)
        {
            indexers = sourceIndexers.ToList();
        }

        /// <summary>
        /// Wires the fixed head of the chain: filter bank output 0 to the gain, and gain output 0
        /// to the input matrix. It starts with an empty 0x0 routing matrix and no filters. The mode
        /// field is assigned directly rather than through SetMode, so no bypass routing or filter
        /// creation happens here. ConnectSources then sizes the matrix outputs and indexers to the
        /// project's input count.
        /// </summary>
        public SoundSourceNetwork(IAudioProject audioProject, SignalProc.SignalContext template, IEnumerable<IIndexer> sourceIndexers)
        {
            indexers = sourceIndexers.ToList();
            optSettings = new OptimizerSettings();
            project = audioProject;
            project.ProjectChanged += OnProjectChanged;
            matrix = new SoundSourceMatrix(0, 0);
            matrix.Changed += OnMatrixChanged;
            veq = new Matrices.FilterBank(new SignalProc.FilterBankProcessor());
            inputMatrix = new s4sin.ChangeableMatrix1xN(0);
            filters = new s4sin.ProcessorArray<s4sin.ChangeableFilter>();
            filterTemplate = template;
            maxPowerGain = new s4sin.ChangeableGain();
            s4sin.ConnectionFactory.Create(veq.UnderlyingProcessor, veq.UnderlyingProcessor.OutputPorts[0], maxPowerGain.UnderlyingProcessor, maxPowerGain.UnderlyingProcessor.InputPorts[0]);
            s4sin.ConnectionFactory.Create(maxPowerGain.UnderlyingProcessor, maxPowerGain.UnderlyingProcessor.OutputPorts[0], inputMatrix.UnderlyingProcessor, inputMatrix.UnderlyingProcessor.InputPorts[0]);
            CreateBypassResponse(filterTemplate);
            filterSets = new List<FilterSet>();
            mode = FilterMode.Bypass;
            ConnectSources();
        }

        public EventRunner.ObjectId Id
        {
            get
            {
                return id;
            }
        }

        public static string TypeName
        {
            get
            {
                return SoundSourceNetworkKeys.TypeNameKey;
            }
        }

        public static LoadSave.FormatVersion Version
        {
            get
            {
                return SoundSourceNetworkKeys.Version;
            }
        }

        /// <summary>
        /// Reads components in a fixed order. The filters are converted right after reading, before
        /// anything else uses them. Missing frequencies give an empty template, and a missing mode
        /// gives Bypass. The active set is read as its own object rather than looked up in
        /// filterSets. Any exception while reading it leaves no active set. The project and matrix
        /// handlers are attached last, matching what Detach removes.
        /// </summary>
        public void Load(LoadSave.IDataStore reader, LoadSave.KeyPath key, LoadSave.LoadState context)
        {
            optSettings = (OptimizerSettings)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.OptSettingsKey, context);
            maxPowerGain = (s4sin.ChangeableGain)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.MaxPowerGainKey, context);
            inputMatrix = (s4sin.ChangeableMatrix1xN)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.InMatrixKey, context);
            veq = (Matrices.FilterBank)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.VeqKey, context);
            matrix = (SoundSourceMatrix)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.SoundSourceInMatrixKey, context);
            filters = (s4sin.ProcessorArray<s4sin.ChangeableFilter>)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.FiltersKey, context);
            ConvertFilterParameters();
            project = (SoundSourceProcessor)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.SoundSourceKey, context);
            reader.Read(key + SoundSourceNetworkKeys.FrequenciesKey, out double[] frequencies, new double[0]);
            filterTemplate = new SignalProc.SignalContext(frequencies);
            bypassResponse = (SignalProc.TransferFunction)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.BypassKey, context);
            filterSets = new List<FilterSet>();
            int storedMode;
            reader.Read(key + SoundSourceNetworkKeys.ActiveFilterModeKey, out storedMode, (int)FilterMode.Bypass);
            mode = (FilterMode)storedMode;
            LoadSave.ColorServices.Read<FilterSet>(filterSets, reader, key + SoundSourceNetworkKeys.FilterSetsKey, context);
            try
            {
                activeFilterSet = (FilterSet)LoadSave.ColorServices.Read(reader, key + SoundSourceNetworkKeys.ActiveFilterSetKey, context);
            }
            catch
            {
                activeFilterSet = null;
            }
            project.ProjectChanged += OnProjectChanged;
            matrix.Changed += OnMatrixChanged;
        }

        /// <summary>
        /// Mirrors Load key for key. Frequencies are written as a plain array of the template's
        /// values. The active set is written only when one exists, so a later Load finds it missing
        /// and leaves the selection empty.
        /// </summary>
        public void Save(LoadSave.IDataStore writer, LoadSave.KeyPath key, LoadSave.SaveState context)
        {
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)optSettings, writer, key + SoundSourceNetworkKeys.OptSettingsKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)maxPowerGain, writer, key + SoundSourceNetworkKeys.MaxPowerGainKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)inputMatrix, writer, key + SoundSourceNetworkKeys.InMatrixKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)veq, writer, key + SoundSourceNetworkKeys.VeqKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)matrix, writer, key + SoundSourceNetworkKeys.SoundSourceInMatrixKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)filters, writer, key + SoundSourceNetworkKeys.FiltersKey, context);
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)project, writer, key + SoundSourceNetworkKeys.SoundSourceKey, context);
            writer.Write(key + SoundSourceNetworkKeys.FrequenciesKey, Enumerable.Range(0, filterTemplate.Count).Select(i => filterTemplate[i]).ToArray());
            LoadSave.ColorServices.Write((LoadSave.IColorWriter)bypassResponse, writer, key + SoundSourceNetworkKeys.BypassKey, context);
            LoadSave.ColorServices.Write<FilterSet>(filterSets, writer, key + SoundSourceNetworkKeys.FilterSetsKey, context);
            writer.Write(key + SoundSourceNetworkKeys.ActiveFilterModeKey, (int)mode);
            if (activeFilterSet != null)
            {
                LoadSave.ColorServices.Write((LoadSave.IColorWriter)activeFilterSet, writer, key + SoundSourceNetworkKeys.ActiveFilterSetKey, context);
            }
        }

        /// <summary>
        /// Only the first filter is tested, so the array is treated as all resampling or none. An
        /// empty array, or one that already starts with a resampling filter, is left unchanged.
        /// Otherwise every filter is rewrapped around its existing transfer function.
        /// </summary>
        private void ConvertFilterParameters()
        {
            if (filters.Count == 0 || filters[0].Filter is s4sin.ResamplingFilterProcessor)
            {
                return;
            }

            for (int i = 0; i < filters.Count; i++)
            {
                filters[i].Filter = ToParameterHolder(filters[i].Filter);
            }
        }

        /// <summary>
        /// Keeps the transfer function of the given filter and adds a new extrapolator.
        /// </summary>
        private static s4sin.ResamplingFilterProcessor ToParameterHolder(s4sin.FilterProcessor parameter)
        {
            return new s4sin.ResamplingFilterProcessor(parameter.TransferFunction, new SignalProc.Extrapolator());
        }

        /// <summary>
        /// Builds a new list on each call, under the lock, holding each filter's current transfer
        /// function in filter order.
        /// </summary>
        public IList<SignalProc.TransferFunction> FilterResponses
        {
            get
            {
                lock (syncRoot)
                {
                    List<SignalProc.TransferFunction> responses = new List<SignalProc.TransferFunction>();

                    for (int i = 0; i < filters.Count; i++)
                    {
                        s4sin.FilterProcessor parameter = filters[i].Filter;
                        responses.Add(parameter.TransferFunction);
                    }
                    return responses;
                }
            }
        }

        public s4sin.ProcessorArray<s4sin.ChangeableFilter> Filters
        {
            get
            {
                return filters;
            }
        }

        public Matrices.FilterBank Veq
        {
            get
            {
                return veq;
            }
        }

        public FilterMode Mode
        {
            get
            {
                lock (syncRoot)
                {
                    return mode;
                }
            }
            set
            {
                RunChange(() => SetMode(value));
            }
        }

        /// <summary>
        /// A new one-element list on each call, holding only the filter bank.
        /// </summary>
        public IList<s4sin.IChangeNotifier> VeqNodes
        {
            get
            {
                return new List<s4sin.IChangeNotifier> { veq };
            }
        }

        /// <summary>
        /// Order is fixed: input matrix, filter array, routing matrix, then each indexer's current
        /// node in indexer order. This getter takes no lock.
        /// </summary>
        public IList<s4sin.IChangeNotifier> AllNodes
        {
            get
            {
                var nodes = new List<s4sin.IChangeNotifier> { inputMatrix, filters, matrix };
                nodes.AddRange(indexers.Select(indexer => indexer.Current));
                return nodes;
            }
        }

        /// <summary>
        /// Same as AllNodes without the input matrix and filter array.
        /// </summary>
        public IList<s4sin.IChangeNotifier> MatrixAndSourceNodes
        {
            get
            {
                var nodes = new List<s4sin.IChangeNotifier> { matrix };
                nodes.AddRange(indexers.Select(indexer => indexer.Current));
                return nodes;
            }
        }

        /// <summary>
        /// Ids of the processors inside the filters, in filter order. AddFilterSet uses these same
        /// ids as keys into its filterMap.
        /// </summary>
        public IList<EventRunner.ObjectId> FilterIds
        {
            get
            {
                var ids = new List<EventRunner.ObjectId>();
                for (int i = 0; i < filters.Count; i++)
                {
                    ids.Add(filters[i].Filter.Id);
                }
                return ids;
            }
        }

        public s4sin.ChangeableGain MaxPowerGain
        {
            get
            {
                return maxPowerGain;
            }
        }

        public SoundSourceMatrix Matrix
        {
            get
            {
                return matrix;
            }
        }

        public IAudioProject Project
        {
            get
            {
                return project;
            }
        }

        /// <summary>
        /// Each entry pairs a set's Key with its display name, in list order.
        /// </summary>
        public IEnumerable<Tuple<ulong, string>> FilterSetNames
        {
            get
            {
                lock (syncRoot)
                {
                    return filterSets.Cast<FilterSet>().Select(filterSet => new Tuple<ulong, string>(filterSet.Key, filterSet.DisplayName));
                }
            }
        }

        /// <summary>
        /// Returns 0 when no set is selected. The setter goes through SelectFilterSet, so an
        /// unknown id leaves the selection unchanged and raises nothing.
        /// </summary>
        public ulong ActiveFilterSetId
        {
            get
            {
                lock (syncRoot)
                {
                    if (activeFilterSet == null)
                    {
                        return 0;
                    }

                    return activeFilterSet.Key;
                }
            }
            set
            {
                RunChange(() => SelectFilterSet(value));
            }
        }

        /// <summary>
        /// Lock-free add and remove: each combines the handler with the last delegate read, and
        /// retries until no other thread replaced the field between the read and the swap.
        /// </summary>
        public event Action<ChangeKind> Changed
        {
            add
            {
                var current = changed;
                Action<ChangeKind> original;
                do
                {
                    original = current;
                    Action<ChangeKind> combined = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref changed, combined, original);
                }
                while (current != original);
            }
            remove
            {
                var current = changed;
                Action<ChangeKind> original;
                do
                {
                    original = current;
                    Action<ChangeKind> combined = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref changed, combined, original);
                }
                while (current != original);
            }
        }

        public s4sin.IProcessor GetInputMatrixNode()
        {
            return inputMatrix.UnderlyingProcessor;
        }

        public OptimizerSettings GetOptSettings()
        {
            return optSettings;
        }

        /// <summary>
        /// Two separate RunChange calls, so Changed can fire twice. The selection is set first, so
        /// switching the mode to ActiveFilterSet then applies the newly chosen set.
        /// </summary>
        public void ApplyActiveFilter(ulong filterSetId, FilterMode filterMode)
        {
            ActiveFilterSetId = filterSetId;
            Mode = filterMode;
        }

        /// <summary>
        /// Responses are gathered in filter order by each filter's Id, so filterMap needs an entry
        /// for every current filter; the dictionary indexer throws for a missing one. The first set
        /// ever added becomes the selection without changing the mode. The key is captured inside
        /// the closure and returned after RunChange.
        /// </summary>
        public ulong AddFilterSet(string name, IDictionary<EventRunner.ObjectId, SignalProc.TransferFunction> filterMap, OptimizerSettings settings)
        {
            ulong newFilterSetId = 0;
            RunChange(() =>
            {
                List<SignalProc.TransferFunction> responses = new List<SignalProc.TransferFunction>();
                for (int i = 0; i < filters.Count; i++)
                {
                    responses.Add(filterMap[filters[i].Filter.Id]);
                }
                FilterSet filterSet = new FilterSet(name, responses, matrix.Snapshot(), settings);
                filterSets.Add(filterSet);
                newFilterSetId = filterSet.Key;

                if (filterSets.Count == 1)
                {
                    SelectFilterSet(newFilterSetId);
                }

                AddChange(ChangeKind.FiltersChanged | ChangeKind.FilterSetsChanged);
            });

            return newFilterSetId;
        }

        /// <summary>
        /// An unknown id does nothing. When the active set is removed, another one is selected:
        /// removing index 0 picks index 1, and any other index picks index 0. For sets [A, B, C],
        /// removing an active A selects B, and removing an active C selects A. Removing the only
        /// set switches to Bypass instead.
        /// </summary>
        public void RemoveFilterSet(ulong filterSetId)
        {
            RunChange(() =>
            {
                int index = filterSets.FindIndex(filterSet => filterSet.Key == filterSetId);

                if (index >= 0)
                {
                    if (activeFilterSet.Key == filterSetId)
                    {
                        if (filterSets.Count > 1)
                        {
                            SelectFilterSet(filterSets[index == 0 ? 1 : 0].Key);
                        }
                        else
                        {
                            SetMode(FilterMode.Bypass);
                        }
                    }

                    filterSets.RemoveAt(index);
                    AddChange(ChangeKind.FilterSetsChanged);
                    AddChange(ChangeKind.FiltersChanged);
                }
            });
        }

        /// <summary>
        /// Settings and sets are copied through their copy constructors. The active set is matched
        /// by its position in the other network's list. When the other's active set is not in its
        /// list, a Bypass mode is copied and any other mode throws.
        /// </summary>
        public void CopyFrom(SoundSourceNetwork other)
        {
            RunChange(() =>
            {
                optSettings = new OptimizerSettings(other.optSettings);
                filterSets = new List<FilterSet>();
                filterSets.AddRange(other.filterSets.Select(filterSet => new FilterSet(filterSet)));
                AddChange(ChangeKind.FilterSetsChanged);

                int index = other.filterSets.IndexOf(other.activeFilterSet);
                if (index > -1)
                {
                    ulong activeId = filterSets[index].Id.Value;
                    SelectFilterSet(activeId);
                    SetMode(other.mode);
                }
                else
                {
                    if (other.mode == FilterMode.Bypass)
                    {
                        SetMode(other.mode);
                        return;
                    }
                    throw new Exception("Filter not found.");
                }
            });
        }

        /// <summary>
        /// The mode is read before Attach and written back after it. Whatever Attach triggers, the
        /// network ends in the earlier mode; writing an unchanged mode is a no-op in SetMode.
        /// </summary>
        public void VisitSource(LocationICs.Channel channel)
        {
            FilterMode currentMode = Mode;
            project.Attach(channel);
            Mode = currentMode;
        }

        /// <summary>
        /// Returns early when the mode is unchanged, so re-setting the same mode neither flags
        /// ModeChanged nor reapplies filters.
        /// </summary>
        private void SetMode(FilterMode newMode)
        {
            if (mode == newMode)
            {
                return;
            }

            mode = newMode;
            AddChange(ChangeKind.ModeChanged);

            switch (mode)
            {
                // Bypass makes the matrix square with as many inputs as outputs, and gives every
                // filter the flat response before Redistribute and the resize. Filters added later
                // in UpdateFilters are created with the same flat response.
                case FilterMode.Bypass:
                    matrix.InputCount = matrix.OutputCount;
                    for (int i = 0; i < filters.Count; i++)
                    {
                        filters[i].Filter.TransferFunction = bypassResponse;
                    }
                    matrix.Redistribute();
                    UpdateFilters();
                    break;

                // Requires a selected set. Its settings are copied into the live optimizer
                // settings, then its routing and responses are applied.
                case FilterMode.ActiveFilterSet:
                    optSettings.CopyFrom(activeFilterSet.Settings);
                    ApplyFilterSet(activeFilterSet);
                    break;

                default:
                    throw new ArgumentException("Unknown filter mode!");

                // Inactive keeps the current filters and routing as they are.
                case FilterMode.Inactive:
                    break;
            }
        }

        /// <summary>
        /// The checks before RunChange run outside the lock and throw straight to whoever changed
        /// the matrix. In Bypass the routing must be the identity: for 3 inputs, inputs 0, 1 and 2
        /// must each list outputs 0, 1 and 2 first.
        /// </summary>
        private void OnMatrixChanged(SoundSourceMatrix.ChangeFlags change)
        {
            if (change.HasFlag(SoundSourceMatrix.ChangeFlags.ColumnCount))
            {
                if (matrix.OutputCount != ((s4sin.IProcessor)project).InputPorts.Count)
                {
                    throw new InvalidOperationException("It is not allowed to change the output count of a SoundSourceMatrix");
                }
            }

            if (change.HasFlag(SoundSourceMatrix.ChangeFlags.CellCount))
            {
                if (mode == FilterMode.Bypass)
                {
                    if (matrix.InputCount != matrix.OutputCount)
                    {
                        throw new InvalidOperationException("It is not allowed to change the routing when in bypass mode.");
                    }

                    for (int i = 0; i < matrix.InputCount; i++)
                    {
                        if (matrix.GetConnections(i).First() != i)
                        {
                            throw new InvalidOperationException("It is not allowed to change the routing when in bypass mode.");
                        }
                    }
                }
            }

            // On a row-count change in active mode, a set whose response count no longer matches
            // the input count drops the network to Bypass. In Bypass the inputs must equal the
            // project's inputs. The filters are then resized and the active routing restored;
            // matrix changes made here do not re-enter, because RunChange detaches this handler.
            RunChange(() =>
            {
                if (change.HasFlag(SoundSourceMatrix.ChangeFlags.RowCount))
                {
                    if (mode == FilterMode.ActiveFilterSet)
                    {
                        if (activeFilterSet.Criteria.Count != matrix.InputCount)
                        {
                            SetMode(FilterMode.Bypass);
                        }
                    }
                    else
                    {
                        if (mode == FilterMode.Bypass)
                        {
                            if (matrix.InputCount != ((s4sin.IProcessor)project).InputPorts.Count)
                            {
                                throw new InvalidOperationException("It is not allowed to change the input count when in bypass mode.");
                            }
                        }
                    }

                    UpdateFilters();
                    AddChange(ChangeKind.FiltersChanged);
                }

                ApplyActiveRouting();
            });
        }

        /// <summary>
        /// Removes the two handlers attached by the full constructor or by Load.
        /// </summary>
        public void Detach()
        {
            project.ProjectChanged -= OnProjectChanged;
            matrix.Changed -= OnMatrixChanged;
        }

        /// <summary>
        /// Reconnects first so the matrix outputs match the project. UpdateFilters is called
        /// explicitly because SetMode returns early when the mode is already Bypass.
        /// </summary>
        private void ResetToBypass()
        {
            ConnectSources();
            SetMode(FilterMode.Bypass);
            UpdateFilters();
        }

        /// <summary>
        /// Any project change resets the network to Bypass inside a RunChange.
        /// </summary>
        private void OnProjectChanged()
        {
            RunChange(ResetToBypass);
        }

        /// <summary>
        /// One value per template point, each 1+0i, so applying it passes every frequency through
        /// unchanged.
        /// </summary>
        private void CreateBypassResponse(SignalProc.SignalContext template)
        {
            bypassResponse = new SignalProc.TransferFunction(template);
            for (int i = 0; i < bypassResponse.Length; i++)
            {
                bypassResponse[i] = new Complex(1, 0);
            }
        }

        private void AddChange(ChangeKind change)
        {
            changes |= change;
        }

        private void ResetChanges()
        {
            changes = ChangeKind.None;
        }

        private ChangeKind GetChanges()
        {
            return changes;
        }

        /// <summary>
        /// An empty flag set raises nothing. The delegate is copied to a local so that a concurrent
        /// removal cannot change it between the null check and the call.
        /// </summary>
        private void RaiseChanged(ChangeKind change)
        {
            if (change == ChangeKind.None)
            {
                return;
            }

            var handler = changed;
            if (handler != null)
            {
                handler(change);
            }
        }

        /// <summary>
        /// Powers of two so kinds combine: FiltersChanged | FilterSetsChanged is 6.
        /// </summary>
        [Flags]
        public enum ChangeKind
        {
            None = 0,
            ModeChanged = 1,
            FiltersChanged = 2,
            FilterSetsChanged = 4,
            ActiveSelectionChanged = 8,
        }

        /// <summary>
        /// Save stores these values as ints, and Load falls back to Bypass (1) when none is stored.
        /// </summary>
        public enum FilterMode
        {
            Bypass = 1,
            Inactive = 2,
            ActiveFilterSet = 3,
        }

        /// <summary>
        /// Re-selecting the active id, or passing an unknown one, changes nothing and adds no flag.
        /// Outside ActiveFilterSet mode the choice is only recorded, and SetMode applies it later.
        /// </summary>
        private void SelectFilterSet(ulong filterSetId)
        {
            if (activeFilterSet != null && activeFilterSet.Key == filterSetId)
            {
                return;
            }

            FilterSet filterSet = filterSets.Find(candidate => candidate.Key == filterSetId);
            if (filterSet == null)
            {
                return;
            }
            activeFilterSet = filterSet;

            if (mode == FilterMode.ActiveFilterSet)
            {
                optSettings.CopyFrom(activeFilterSet.Settings);
                ApplyFilterSet(activeFilterSet);
            }

            AddChange(ChangeKind.ActiveSelectionChanged);
        }

        /// <summary>
        /// Builds a chain from the matrix, through each indexer's current node, to the project,
        /// linking it channel by channel. The channel count comes from the project's inputs. For
        /// example, 4 channels and 2 indexers give 3 links of 4 connections each, 12 in all. Matrix
        /// outputs then take the project inputs' labels.
        /// </summary>
        private void ConnectSources()
        {
            int count = ((s4sin.IProcessor)project).InputPorts.Count;

            foreach (var indexer in indexers)
            {
                // Indexers are resized first so each current node has enough ports for the channel
                // links made below.
                indexer.Seek(count);
            }

            matrix.OutputCount = count;
            var chain = new List<s4sin.IProcessor>();
            chain.Add(matrix.Matrix);
            chain.AddRange(indexers.Select(indexer => (s4sin.IProcessor)indexer.Current));
            chain.Add((s4sin.IProcessor)project);

            for (int node = 0; node < chain.Count - 1; node++)
            {
                for (int channel = 0; channel < count; channel++)
                {
                    s4sin.ConnectionFactory.Create(chain[node], chain[node].OutputPorts[channel], chain[node + 1], chain[node + 1].InputPorts[channel]);
                }
            }

            for (int output = 0; output < matrix.OutputCount; output++)
            {
                matrix.Matrix.OutputPorts[output].Label = ((s4sin.IProcessor)project).InputPorts[output].Label;
            }
        }

        /// <summary>
        /// Brings the filters and the input matrix outputs to the matrix's input count. For 2
        /// inputs starting from nothing: filters 0 and 1 are added with the flat response and wired
        /// to matrix inputs 0 and 1. The input matrix grows to 2 outputs, and channels 0 and 1 are
        /// wired to filter inputs 0 and 1.
        /// </summary>
        private void UpdateFilters()
        {
            int inputCount = matrix.InputCount;

            if (filters.Count > inputCount)
            {
                var surplus = filters.Count - inputCount;
                filters.RemoveProcessorAt(surplus);
            }

            while (filters.Count < inputCount)
            {
                int index = filters.Count;
                filters.AddProcessor(new s4sin.ChangeableFilter(new s4sin.ResamplingFilterProcessor(bypassResponse, new SignalProc.Extrapolator())));
                s4sin.ConnectionFactory.Create(filters, filters.OutputPorts[index], matrix.Matrix, matrix.Matrix.InputPorts[index]);
            }

            // Only channels from the previous output count upward are connected, so shrinking the
            // input matrix makes no new connections.
            if (inputMatrix.OutputCount != inputCount)
            {
                int channel, previousCount;

                previousCount = inputMatrix.OutputCount;
                inputMatrix.OutputCount = inputCount;

                for (channel = previousCount; channel < inputCount; channel++)
                {
                    s4sin.ConnectionFactory.Create(inputMatrix.UnderlyingProcessor, inputMatrix.UnderlyingProcessor.OutputPorts[channel], filters, filters.InputPorts[channel]);
                }
            }
        }

        /// <summary>
        /// In active mode the stored routing is reapplied, so any other edit to the matrix is
        /// overwritten. Other modes leave the matrix as it is.
        /// </summary>
        private void ApplyActiveRouting()
        {
            if (mode == FilterMode.ActiveFilterSet)
            {
                matrix.Apply(activeFilterSet.Snapshot);
            }
        }

        /// <summary>
        /// The snapshot goes first so that the input count, and thus the filter count from
        /// UpdateFilters, follows the set. Responses are assigned up to the shorter of the two
        /// lists: with 4 filters and 3 responses, filter 3 keeps its previous response.
        /// </summary>
        private void ApplyFilterSet(FilterSet filterSet)
        {
            matrix.Apply(filterSet.Snapshot);
            UpdateFilters();
            for (int i = 0; i < filters.Count && i < filterSet.Criteria.Count; i++)
            {
                filters[i].Filter.TransferFunction = filterSet.Criteria[i];
            }
        }

        /// <summary>
        /// Resets the flags, then runs the change with the matrix handler detached so that matrix
        /// edits made here do not re-enter OnMatrixChanged. Changed is raised after the lock is
        /// released, so handlers can call back in without holding it.
        /// </summary>
        private void RunChange(Action change)
        {
            ChangeKind collected;

            lock (syncRoot)
            {
                ResetChanges();
                matrix.Changed -= OnMatrixChanged;
                change();
                matrix.Changed += OnMatrixChanged;
                collected = GetChanges();
            }

            RaiseChanged(collected);
        }
    }
}
