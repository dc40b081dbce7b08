namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Numerics;

    using S4.Core;
    using BRASATRA.Focus.Model;
    using BRASATRA.Sync;
    using global::Geometry;

    /// <summary>
    /// Represents a network of sound sources.
    /// </summary>
    internal class SoundSourceNetworkModel : ISoundProject, s4lo.IFilterProvider<s4sin.ChangeableFilter>, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter, System.IDisposable
    {
        /// <summary>
        /// The impl.
        /// </summary>
        private readonly SoundSourceNetwork network;

        /// <summary>
        /// The delays.
        /// </summary>
        private ProcessorSet<s4sin.ChangeableDelay> delays;

        /// <summary>
        /// The gains.
        /// </summary>
        private ProcessorSet<s4sin.ChangeableGain> gains;

        /// <summary>
        /// The output filters.
        /// </summary>
        private ProcessorSet<s4sin.ChangeableFilter> outputFilters;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceNetworkModel"/> class.
        /// </summary>
        internal SoundSourceNetworkModel()
        {
            // The processor sets must exist before the network is built, because the network gets
            // them as its indexers.
            InitializeProcessors();

            // The order here is delays, gains, then output filters. The network gets this list and
            // may depend on that order.
            network = new SoundSourceNetwork(new List<IIndexer> { delays, gains, outputFilters });
            // Network changes are passed on through this model's Changed event.
            network.Changed += OnNetworkChanged;
        }

        public SoundSourceNetworkModel(IAudioProject project, s4si.SignalContext template)
        {
            // As in the parameterless constructor, the processor sets must be created before the
            // network that indexes them.
            InitializeProcessors();

            network = new SoundSourceNetwork(project, template, new List<IIndexer> { delays, gains, outputFilters });
            network.Changed += OnNetworkChanged;
        }

        /// <summary>
        /// Gets the output filters.
        /// </summary>
        public s4sin.IProcessorList<s4sin.ChangeableFilter> OutputFilterProcessors => outputFilters.Items;

        #region Identification

        /// <inheritdoc />
        s4sin.ProcessorArray<s4sin.ChangeableFilter> s4lo.IFilterProvider<s4sin.ChangeableFilter>.OutputFilterProcessors => network.Filters;

        /// <inheritdoc />
        public EventRunner.ObjectId Id => network.Id;

        /// <inheritdoc />
        public string SerializationName => SoundSourceNetwork.TypeName;

        /// <inheritdoc />
        public s4lo.FormatVersion Descriptor => SoundSourceNetwork.Version;

        #endregion

        #region Persistence

        /// <inheritdoc />
        public void Save(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.SaveState writer)
        {
            // The network's own state is saved first. Each processor collection then gets a key
            // made from the model key plus a fixed suffix.
            network.Save(data, key, writer);

            s4lo.ColorServices.Write(delays.Items, data, $"{key}Delays", writer);
            s4lo.ColorServices.Write(gains.Items, data, $"{key}Gains", writer);
            s4lo.ColorServices.Write(outputFilters.Items, data, $"{key}OutputFilter", writer);
        }


        public void Load(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.LoadState context)
        {
            // The loaded object is cast to FilterList, so the stored collection must be of that
            // concrete type or the cast throws.
            delays.Items = (s4sin.ProcessorArray<s4sin.ChangeableDelay>)s4lo.ColorServices.Read(data, $"{key}Delays", context);
            gains.Items = (s4sin.ProcessorArray<s4sin.ChangeableGain>)s4lo.ColorServices.Read(data, $"{key}Gains", context);

            // Output filters are loaded only when they are present in the stored data. If they are
            // missing, the set keeps its current collection.
            if (s4lo.ColorServices.Contains(data, $"{key}OutputFilter"))
            {
                outputFilters.Items = (s4sin.ProcessorArray<s4sin.ChangeableFilter>)s4lo.ColorServices.Read(data, $"{key}OutputFilter", context);
            }

            // The network loads last, so the processor collections have already been replaced when
            // it restores its own state.
            network.Load(data, key, context);
        }

        #endregion

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            // Detaches the network. Handlers added to its Changed event are not removed here.
            network.Detach();
        }

        #endregion

        public IList<s4si.TransferFunction> Items => network.FilterResponses;

        /// <summary>
        /// Gets the delays.
        /// </summary>
        public s4sin.IProcessorList<s4sin.ChangeableDelay> Layers => delays.Items;

        s4gvm.FilterBank ISoundProject.Timeline => network.Veq;

        SoundSourceNetwork.FilterMode ISoundProject.Mode { get => network.Mode; set => network.Mode = value; }

        IList<s4sin.IChangeNotifier> ISoundProject.Sources => network.VeqNodes;

        IList<s4sin.IChangeNotifier> ISoundProject.Selected => network.AllNodes;

        IList<s4sin.IChangeNotifier> ISoundProject.Groups => network.MatrixAndSourceNodes;

        IList<EventRunner.ObjectId> ISoundProject.Keys => network.FilterIds;

        /// <summary>
        /// Gets the gains.
        /// </summary>
        s4sin.ChangeableGain ISoundProject.Metadata => network.MaxPowerGain;

        SoundSourceMatrix ISoundProject.Settings => network.Matrix;

        IAudioProject ISoundProject.Parent => network.Project;

        IEnumerable<Tuple<ulong, string>> ISoundProject.Names => network.FilterSetNames;

        ulong ISoundProject.Version { get => network.ActiveFilterSetId; set => network.ActiveFilterSetId = value; }

        /// <summary>
        /// Occurs when the network changed.
        /// </summary>
        public event Action<SoundSourceNetwork.ChangeKind> Changed;

        /// <summary>
        /// Gets the input matrix node.
        /// </summary>
        /// <returns>
        /// The input matrix node.
        /// </returns>
        public s4sin.IProcessor GetRoot()
        {
            return network.GetInputMatrixNode();
        }

        /// <summary>
        /// Sets the speaker delays in seconds.
        /// </summary>
        /// <param name="values">
        /// The delays.
        /// </param>
        public void SetValues(IList<double> values)
        {
            // Each value goes to the delay at the same index. A list longer than the delay
            // collection throws on the first index past its end. A shorter list leaves the
            // remaining delays unchanged.
            for (var i = 0; i < values.Count; i++)
            {
                delays.Items[i].DelayTime = values[i];
            }
        }

        /// <summary>
        /// Gets the speaker delays in seconds.
        /// </summary>
        /// <returns>
        /// The delays.
        /// </returns>
        public IList<double> GetValues()
        {
            // Builds a new list, so changing the result does not change the delays.
            var values = new List<double>();
            for (var i = 0; i < delays.Items.Count; i++)
            {
                values.Add(delays.Items[i].DelayTime);
            }

            return values;
        }

        public OptimizerSettings GetSettings()
        {
            return network.GetOptSettings();
        }

        /// <summary>
        /// Applies a filter set to the sound source network.
        /// </summary>
        /// <param name="filterSetId">
        /// The filter set identifier.
        /// </param>
        /// <param name="mode">
        /// The filter mode.
        /// </param>
        public void SetMode(ulong filterSetId, SoundSourceNetwork.FilterMode mode)
        {
            network.ApplyActiveFilter(filterSetId, mode);
        }

        /// <summary>
        /// Adds a filter set to the sound source network.
        /// </summary>
        /// <param name="name">
        /// The name of the filter set.
        /// </param>
        /// <param name="filters">
        /// The filters.
        /// </param>
        /// <param name="settings">
        /// The optimizer settings.
        /// </param>
        /// <returns>
        /// The identifier of the filter set.
        /// </returns>
        public ulong Import(string name, IDictionary<EventRunner.ObjectId, s4si.TransferFunction> filters, OptimizerSettings settings)
        {
            return network.AddFilterSet(name, filters, settings);
        }

        /// <summary>
        /// Removes a filter set from the sound source network.
        /// </summary>
        /// <param name="filterSetId">
        /// The filter set identifier.
        /// </param>
        public void Remove(ulong filterSetId)
        {
            network.RemoveFilterSet(filterSetId);
        }

        /// <summary>
        /// Copies network settings from another source network.
        /// </summary>
        /// <param name="other">
        /// The network to copy from.
        /// </param>
        public void Apply(SoundSourceNetworkModel other)
        {
            network.CopyFrom(other.network);
        }

        /// <summary>
        /// Attaches the sound source network to a channel.
        /// </summary>
        /// <param name="channel">
        /// The channel.
        /// </param>
        public void Attach(s4sogll.Channel channel)
        {
            network.VisitSource(channel);
        }

        /// <summary>
        /// Gets the gain in dB.
        /// </summary>
        /// <param name="loudspeakerIndex">
        /// The output number.
        /// </param>
        /// <returns>
        /// The gain in dB.
        /// </returns>
        public double GetValue(int loudspeakerIndex)
        {
            // Gains are stored as linear amplitude and shown in dB.
            return DecibelConverter.AmplitudeToDb(gains.Items[loudspeakerIndex].GainValue.Value);
        }

        /// <summary>
        /// Sets the gain in dB.
        /// </summary>
        /// <param name="loudspeakerIndex">
        /// The output number.
        /// </param>
        /// <param name="gainDb">
        /// The gain in dB.
        /// </param>
        public void SetValue(int loudspeakerIndex, double gainDb)
        {
            // Converts dB to linear amplitude: 10^(dB/20). For example, 0 dB gives 1.0, 6 dB gives
            // about 1.995, and -20 dB gives 0.1.
            gains.Items[loudspeakerIndex].GainValue = new s4si.GainValue(Math.Pow(10, gainDb / 20));
        }

        /// <summary>
        /// Initializes the processors.
        /// </summary>
        private void InitializeProcessors()
        {
            delays = new ProcessorSet<s4sin.ChangeableDelay>(new s4sin.ProcessorArrayFactory(), new DelayProcessorFactory());
            gains = new ProcessorSet<s4sin.ChangeableGain>(new s4sin.ProcessorArrayFactory(), new GainProcessorFactory());
            outputFilters = new ProcessorSet<s4sin.ChangeableFilter>(new s4sin.ProcessorArrayFactory(), new OutputFilterFactory());
        }

        /// <summary>
        /// Called when the network changes.
        /// </summary>
        /// <param name="kind">
        /// The kind of change.
        /// </param>
        private void OnNetworkChanged(SoundSourceNetwork.ChangeKind kind)
        {
            this.Changed?.Invoke(kind);
        }

        internal static void RegisterModel()
        {
            // This type name and version are used to find CreateInstance when a stored model is
            // loaded.
            s4lo.ColorServices.Register("S4.Focus.Model.SoundSourceNetwork", SoundSourceNetwork.SoundSourceNetworkKeys.Version, CreateInstance);
            // Each FilterList element type is registered under the DisplayName of a temporary
            // instance.
            s4sin.ProcessorArray<s4sin.ChangeableDelay>.RegisterType(new s4sin.ChangeableDelay().SerializationName);
            s4sin.ProcessorArray<s4sin.ChangeableGain>.RegisterType(new s4sin.ChangeableGain().SerializationName);
            // The filter node built here is used only to read its DisplayName.
            s4sin.ProcessorArray<s4sin.ChangeableFilter>.RegisterType(new s4sin.ChangeableFilter(new s4sin.FilterProcessor(new s4si.TransferFunction(new s4si.SignalContext(new[] { 1.0 })))).SerializationName);
        }

        /// <summary>
        /// Factory method for an empty sound source network model.
        /// </summary>
        /// <returns>
        /// A new instance of <see cref="SoundSourceNetworkModel"/>.
        /// </returns>
        private static s4lo.IPersistable CreateInstance()
        {
            // Creates the network without a project or template. Load then fills it in.
            return new SoundSourceNetworkModel();
        }
    }

    /// <summary>
    /// Factory for <see cref="SoundSourceNetworkModel"/>.
    /// </summary>
    [Export]
    internal class SoundSourceNetworkExportFactory : ISessionFactory3
    {
        public ISoundProject CreateSession(IAudioProject project, s4si.SignalContext template)
        {
            // Each call creates a new model bound to the given project and template.
            return new SoundSourceNetworkModel(project, template);
        }
    }
}
