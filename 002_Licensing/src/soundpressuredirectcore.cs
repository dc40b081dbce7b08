/*
 * Wires receivers, level spectra and mapping settings into direct-sound calculation chains and a
 * sideview mapping display. Receiver bodies become mapping point samples. A chain built by the
 * worker factory takes those points and a level spectra holder. The holder's Changed event then
 * feeds either receiver/sample pairs or a queue that computes mapping levels. Computed levels are
 * cached and passed with the grid extent to a bitmap worker, while the color range is widened or
 * cleared from the level span. Several small data objects expose settings as validity flags,
 * summation values and replaceable Action callbacks that start as Pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using S4.Core;
using Geometry;
using Signals;
using S4.Core.Data.Objects;
using s4fgi;
using BRASATRA.Focus.Model;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
    /// <summary>
    /// Holds the current list of spectra samples plus a level, and reports updates through events
    /// posted via the GUI framework instead of raised on the caller's thread.
    /// </summary>
    internal class LevelSpectraDataObject : Agents.DataObject, IItemGroup, Agents.IWorkItem
    {
        private readonly GuiFramework guiFramework;
        /// <summary>
        /// Replaced wholesale by SetItems and never edited here; Items hands out this same
        /// reference, so a caller holding it keeps the old list after a replacement.
        /// </summary>
        private IList<Sample> items = new List<Sample>();

        public event Action Cleared;

        public event Action Changed;

        public IList<Sample> Items
        {
            get
            {
                return items;
            }
        }

        public float Level
        {
            get;
            private set;
        }

        public LevelSpectraDataObject(GuiFramework framework)
            : base(DataObjectType.DataObject)
        {
            guiFramework = framework;
            // Ended comes from the base data object and is subscribed once here; the handler is
            // never detached by this class.
            Ended += OnStateChanged;
        }

        /// <summary>
        /// Any state other than Ready drops the stored spectra, and listeners are notified
        /// through SetItems.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            if (Status != Agents.ObjectState.Ready)
            {
                SetItems(new List<Sample>());
            }
        }

        /// <summary>
        /// The Changed event is raised through guiFramework.BeginInvoke and not directly, so handlers do
        /// not run inline with the caller.
        /// </summary>
        public void SetItems(IList<Sample> newItems)
        {
            // The reference is swapped at once, while the Changed handlers run later. When a
            // handler reads Items, it sees whatever list was set last, not necessarily the one
            // that caused the post.
            items = newItems;
            guiFramework.BeginInvoke(RaiseChanged);
        }

        /// <summary>
        /// Stores the level and posts Cleared rather than Changed, so Changed listeners are not
        /// told about it; the result is false on every call.
        /// </summary>
        public bool UpdateLevel(float level)
        {
            Level = level;
            guiFramework.BeginInvoke(RaiseCleared);
            return false;
        }

        private void RaiseChanged()
        {
            EventRaiser.Raise(Changed);
        }

        private void RaiseCleared()
        {
            EventRaiser.Raise(Cleared);
        }
    }

    internal class LevelSpectraDataObjectFactory : IItemGroupProvider
    {
        private readonly GuiFramework guiFramework;

        public LevelSpectraDataObjectFactory(GuiFramework framework)
        {
            guiFramework = framework;
        }

        public IItemGroup Create()
        {
            return new LevelSpectraDataObject(guiFramework);
        }
    }

    /// <summary>
    /// Pairs the layout parameters a level computation was made for with a current and a previous
    /// energy histogram. SideviewMappingSession.StoreLevels reads Owner.Samples and Owner.Flags
    /// from it.
    /// </summary>
    internal class MappingLevelsData : IStateView
    {
        public MappingLevelsData(LayoutParams owner)
        {
            Owner = owner;
            // Current and Previous are two separate histograms built from the same anchor; only
            // Previous can be reassigned from outside.
            Current = new EnergyHistogram(owner.Anchor);
            Previous = new EnergyHistogram(owner.Anchor);
        }

        public EnergyHistogram Current
        {
            get;
            private set;
        }

        public EnergyHistogram Previous
        {
            get;
            set;
        }

        public ViewFlags2 Mode
        {
            get;
            set;
        }

        public LayoutParams Owner
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Holds the mapping point samples and announces each replacement through a callback that
    /// outside code can set but not read.
    /// </summary>
    internal class MappingPointsDataObject2 : Agents.DataObject, IDataModel, Agents.IWorkItem
    {
        private IList<Sample> lines;

        public IList<Sample> Lines
        {
            get
            {
                return lines;
            }
            set
            {
                // A null list is rejected before assignment, so Lines keeps its old value and
                // PointsChanged is not invoked.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                lines = value;
                // Invoked on every set, even when the same list instance is assigned again.
                PointsChanged();
            }
        }

        /// <summary>
        /// Neither accessor returns a value: a get throws NotImplementedException and a set throws
        /// InvalidOperationException.
        /// </summary>
        public ViewBounds GridSize
        {
            get
            {
                throw new NotImplementedException("Not needed for this type of object.");
            }
            set
            {
                throw new InvalidOperationException("Area property is not relevat for this implementation of IMappingPointsDataObject.");
            }
        }

        public Action PointsChanged
        {
            // With a private getter, only the Lines setter can invoke the callback.
            private get;
            set;
        }

        public MappingPointsDataObject2()
            : base(DataObjectType.StandardObject)
        {
            lines = new List<Sample>();
            // Starts as the base class's Pause method until a caller assigns another callback.
            PointsChanged = Pause;
        }
    }

    internal class MappingPointsDataObjectFactory2 : ISourceFactory2
    {
        /// <summary>
        /// Each call returns a new object whose Lines is an empty list.
        /// </summary>
        public IDataModel Create()
        {
            return new MappingPointsDataObject2();
        }
    }

    /// <summary>
    /// Turns receiver bodies into mapping points, runs them through its own calculation chain, and
    /// republishes the resulting spectra as receiver/sample pairs.
    /// </summary>
    internal class ReceiverSpectraCalculation : IPairTracker, IDisposable
    {
        private readonly IThreadWorker calculationChain;
        private readonly IItemGroup levelSpectra;
        private readonly IDataModel mappingPoints;
        private readonly IObservableSeries<IExecutableNode> receivers;
        /// <summary>
        /// Rebuilt as a new list on each spectra change rather than cleared, so an enumeration
        /// already handed out through Pairs stays on the list it started with.
        /// </summary>
        private List<Tuple<IExecutableNode, Sample>> pairs = new List<Tuple<IExecutableNode, Sample>>();

        public IEnumerable<Tuple<IExecutableNode, Sample>> Pairs
        {
            get
            {
                return pairs;
            }
        }

        public event Action Changed;

        public ReceiverSpectraCalculation(IObservableSeries<IExecutableNode> receiverCollection, IValidity simulationSettingsDataObject, ISourceFactory2 multipleMappingPointsDataObjectFactory, IWorkerFactory directSoundCalculationChainFactory, IItemGroupProvider levelSpectraDataObjectFactory, ISolverFactory directSoundCalculatorFactory)
        {
            if (receiverCollection == null)
            {
                throw new ArgumentNullException("receiverCollection");
            }
            if (simulationSettingsDataObject == null)
            {
                throw new ArgumentNullException("simulationSettingsDataObject");
            }
            if (multipleMappingPointsDataObjectFactory == null)
            {
                throw new ArgumentNullException("multipleMappingPointsDataObjectFactory");
            }
            if (directSoundCalculationChainFactory == null)
            {
                throw new ArgumentNullException("directSoundCalculationChainFactory");
            }
            if (levelSpectraDataObjectFactory == null)
            {
                throw new ArgumentNullException("levelSpectraDataObjectFactory");
            }
            if (directSoundCalculatorFactory == null)
            {
                throw new ArgumentNullException("directSoundCalculatorFactory");
            }
            // Points are rebuilt only by later add, remove and body-change events. Receivers
            // already in the collection get no Body.Changed handler here and are included only
            // once some event triggers UpdateMappingPoints.
            receivers = receiverCollection;
            receivers.ItemsAdded += OnReceiversAdded;
            receivers.ItemsRemoved += OnReceiversRemoved;
            mappingPoints = multipleMappingPointsDataObjectFactory.Create();
            levelSpectra = levelSpectraDataObjectFactory.Create();
            // The chain takes the mapping points and level spectra objects created just above, a
            // NullProgress, a fresh calculator and a false flag; it is the one object Dispose
            // releases.
            calculationChain = directSoundCalculationChainFactory.Create(simulationSettingsDataObject, mappingPoints, levelSpectra, new NullProgress(), directSoundCalculatorFactory.Create(), false, ThreadPriority.Normal);
            // Pairs stays empty until levelSpectra raises Changed for the first time.
            levelSpectra.Changed += OnLevelSpectraChanged;
        }

        public void Dispose()
        {
            calculationChain.Dispose();
        }

        private void OnLevelSpectraChanged()
        {
            pairs = new List<Tuple<IExecutableNode, Sample>>();
            foreach (Sample sample in levelSpectra.Items)
            {
                // The as cast yields null for any sample whose Tag is not an IExecutableNode, so a
                // pair can carry a null receiver.
                pairs.Add(new Tuple<IExecutableNode, Sample>(sample.Tag as IExecutableNode, sample));
            }
            EventRaiser.Raise(Changed);
        }

        private void OnReceiversAdded(IEnumerable<IExecutableNode> added)
        {
            foreach (IExecutableNode receiver in added)
            {
                // Attach and detach mirror each other, so a removed receiver's body no longer
                // triggers rebuilds.
                receiver.Body.Changed += OnReceiverChanged;
            }
            UpdateMappingPoints();
        }

        private void OnReceiversRemoved(IEnumerable<IExecutableNode> removed)
        {
            foreach (IExecutableNode receiver in removed)
            {
                receiver.Body.Changed -= OnReceiverChanged;
            }
            UpdateMappingPoints();
        }

        private void OnReceiverChanged()
        {
            UpdateMappingPoints();
        }

        /// <summary>
        /// Rebuilds every point from all current receivers on any single change; with three
        /// receivers, moving one still produces a new three-sample list assigned to Lines.
        /// </summary>
        private void UpdateMappingPoints()
        {
            List<Sample> points = new List<Sample>();
            foreach (IExecutableNode receiver in receivers.Items)
            {
                // The position is the result of passing the zero vector through the body's Inverse
                // method.
                global::Geometry.Vector3 position = receiver.Body.Inverse(global::Geometry.Vector3.Zero());
                Sample sample = new Sample(new Paths.Point3D(position.X, position.Y, position.Z), ViewFlags2.OptionE, receiver);
                // Each sample gets its own new ValueStore rather than sharing one.
                sample.ComparisonData = new ValueStore();
                points.Add(sample);
            }
            // The whole list is replaced in one assignment, so a data model's setter runs its
            // change handling once per rebuild rather than once per receiver.
            mappingPoints.Lines = points;
        }
    }

    /// <summary>
    /// Invalidates the area's shape whenever the spectra list becomes empty; non-empty updates
    /// leave the shape as it is.
    /// </summary>
    internal class SpectraAvailabilityMonitor : IDisposable
    {
        private readonly IEditableItem area;
        private readonly IItemGroup levelSpectra;

        public SpectraAvailabilityMonitor(IEditableItem areaItem, IItemGroup levelSpectraDataObject)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(areaItem, "area");
            Validation.ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObject, "levelSpectraDataObject");
            area = areaItem;
            levelSpectra = levelSpectraDataObject;
            levelSpectra.Changed += OnLevelSpectraChanged;
        }

        private void OnLevelSpectraChanged()
        {
            // The shape is looked up from area.Tag on each notification, not cached at
            // construction.
            IShapeModel shape = area.Tag as IShapeModel;
            if (!levelSpectra.Items.Any())
            {
                shape.Invalidate();
            }
        }

        public void Dispose()
        {
            // Counterpart of the constructor's subscription; without it the spectra object would
            // keep calling into a disposed monitor.
            levelSpectra.Changed -= OnLevelSpectraChanged;
        }
    }

    /// <summary>
    /// Exposes the project's scene configuration MaximumPoint as the signal context Source.
    /// </summary>
    internal class ProjectSettingsDataObject : Agents.DataObject, IProvider2, Agents.IWorkItem
    {
        private readonly IDocumentState project;

        public s4si.SignalContext Source
        {
            get
            {
                // Read through the document state on each access, so it follows later changes to
                // the scene config.
                return project.SceneHost.Config.MaximumPoint;
            }
        }

        public ProjectSettingsDataObject(IDocumentState documentState)
            : base(DataObjectType.StandardObject)
        {
            if (documentState == null)
            {
                throw new ArgumentNullException("project");
            }
            project = documentState;
        }
    }

    /// <summary>
    /// Drives one sideview mapping run. Spectra or mapping setting changes enqueue a level
    /// computation. Completed levels are cached and started as bitmaps. Color spectrum changes
    /// restart the bitmaps from the cached levels.
    /// </summary>
    internal class SideviewMappingSession : IDisposable
    {
        /// <summary>
        /// Guards bitmapsRunning together with the Start and Stop calls on the bitmap worker, since
        /// different event handlers reach both.
        /// </summary>
        private readonly object syncRoot = new object();

        private readonly IViewPort colorSpectrum;
        private readonly IJobQueue computeMappingLevelsWorker;
        private readonly IInputSource createBitmapsWorker;
        private readonly IThreadWorker calculationChain;
        private readonly IItemGroup levelSpectra;
        private readonly IDataModel mappingPoints;
        private readonly IMeasurementSource resolutionSettings;
        private readonly ISettingsSource mappingSettings;
        private bool bitmapsRunning;
        /// <summary>
        /// Cached from the last completed level computation, so a color spectrum change can restart
        /// bitmaps without recomputing levels.
        /// </summary>
        private IList<Sample> currentLevels;
        private ViewFlags2 currentMode;

        public SideviewMappingSession(IInputSource createSideviewMappingBitmapsWorker, IJobQueue computeMappingLevelsWorkerQueue, IViewPort colorSpectrumView, IMeasurementSource mappingResolutionSettings, ISettingsSource mappingSettingsSource, IDataModel mappingPointsDataObject, IItemGroupProvider levelSpectraDataObjectFactory, IValidity simulationSettingsDataObject, IWorkerFactory directSoundCalculationChainFactory, IGainHandle calculationProgress, ISolver directSoundCalculator)
        {
            ArgumentGuard.ThrowIfNullNamed(createSideviewMappingBitmapsWorker, "createSideviewMappingBitmapsWorker");
            ArgumentGuard.ThrowIfNullNamed(computeMappingLevelsWorkerQueue, "computeMappingLevelsWorker");
            ArgumentGuard.ThrowIfNullNamed(colorSpectrumView, "colorSpectrum");
            ArgumentGuard.ThrowIfNullNamed(mappingResolutionSettings, "mappingResolutionSettings");
            ArgumentGuard.ThrowIfNullNamed(mappingSettingsSource, "mappingSettings");
            ArgumentGuard.ThrowIfNullNamed(mappingPointsDataObject, "mappingPointsDataObject");
            ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
            ArgumentGuard.ThrowIfNullNamed(simulationSettingsDataObject, "simulationSettingsDataObject");
            ArgumentGuard.ThrowIfNullNamed(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
            ArgumentGuard.ThrowIfNullNamed(calculationProgress, "calculationProgress");
            ArgumentGuard.ThrowIfNullNamed(directSoundCalculator, "directSoundCalculator");
            createBitmapsWorker = createSideviewMappingBitmapsWorker;
            computeMappingLevelsWorker = computeMappingLevelsWorkerQueue;
            colorSpectrum = colorSpectrumView;
            resolutionSettings = mappingResolutionSettings;
            mappingSettings = mappingSettingsSource;
            mappingPoints = mappingPointsDataObject;
            levelSpectra = levelSpectraDataObjectFactory.Create();
            // Unlike ReceiverSpectraCalculation, this chain reports to the given progress handle,
            // uses the caller's calculator and passes true.
            calculationChain = directSoundCalculationChainFactory.Create(simulationSettingsDataObject, mappingPointsDataObject, levelSpectra, calculationProgress, directSoundCalculator, true, ThreadPriority.Normal);
            colorSpectrumView.Changed += OnColorSpectrumChanged;
            computeMappingLevelsWorkerQueue.Completed += OnLevelsComputed;
            levelSpectra.Changed += OnLevelSpectraChanged;
            // Each mapping setting change goes through the same handler as a new spectra list, so
            // each one re-enqueues a level computation from the current Items.
            mappingSettingsSource.FrequencyChanged += OnLevelSpectraChanged;
            mappingSettingsSource.BandwidthChanged += OnLevelSpectraChanged;
            mappingSettingsSource.WeightingChanged += OnLevelSpectraChanged;
            mappingSettingsSource.RelativeChanged += OnLevelSpectraChanged;
            mappingSettingsSource.RelativeRangeDbChanged += OnLevelSpectraChanged;
        }

        /// <summary>
        /// Disposes the chain first, then detaches the five mapping settings handlers added in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            calculationChain.Dispose();
            mappingSettings.FrequencyChanged -= OnLevelSpectraChanged;
            mappingSettings.BandwidthChanged -= OnLevelSpectraChanged;
            mappingSettings.WeightingChanged -= OnLevelSpectraChanged;
            mappingSettings.RelativeChanged -= OnLevelSpectraChanged;
            mappingSettings.RelativeRangeDbChanged -= OnLevelSpectraChanged;
        }

        private void StopBitmaps()
        {
            // Stop reaches the worker only when a start has been recorded since the last stop. An
            // empty-spectra change with nothing running returns at once.
            lock (syncRoot)
            {
                if (!bitmapsRunning)
                {
                    return;
                }
                createBitmapsWorker.Stop();
                bitmapsRunning = false;
            }
        }

        private void OnLevelsComputed(object sender, IStateView levels)
        {
            // Storing the levels already starts the bitmaps, before the color range is
            // recalculated.
            StoreLevels(levels);
            UpdateColorRange(levels);
        }

        private void UpdateColorRange(IStateView levels)
        {
            // Continues only when the auto option matching the weighting is on: AutoSNRatio when
            // MappingSettingsWeighting is 2, and AutoDirectSPL for any other weighting.
            if (!((MainForm.Settings2.MappingSettingsWeighting == 2 && MainForm.Settings2.MappingColorSpectrumAutoSNRatio) || (MainForm.Settings2.MappingSettingsWeighting != 2 && MainForm.Settings2.MappingColorSpectrumAutoDirectSPL)))
            {
                return;
            }
            float lowest = levels.Current.StartTime;
            float highest = levels.Current.StopTime;
            // A span under 0.2 is widened by 0.1 at each end; for StartTime 60.0 and StopTime
            // 60.1, 60.2 exceeds 60.1, so the range becomes 59.9 to 60.2.
            if (lowest + 0.2f > highest)
            {
                highest = highest + 0.1f;
                lowest = lowest - 0.1f;
            }
            // Checked after the widening, so a negative infinite lowest value still turns both
            // ends into NaN before SetSvRange.
            if (float.IsNegativeInfinity(lowest))
            {
                lowest = float.NaN;
                highest = float.NaN;
            }
            colorSpectrum.SetSvRange(lowest, highest);
            colorSpectrum.RaiseChanged(this, false, true);
        }

        private void OnColorSpectrumChanged(object sender, ItemState state)
        {
            // Only redraws, using the levels and mode cached by StoreLevels; no new level
            // computation is enqueued.
            if (levelSpectra.Items.Any())
            {
                StartBitmaps();
            }
        }

        private void StoreLevels(IStateView levels)
        {
            // Samples and flags come from the layout parameters the levels were computed for, not
            // from the current levelSpectra.
            currentLevels = levels.Owner.Samples;
            currentMode = levels.Owner.Flags;
            StartBitmaps();
        }

        private void StartBitmaps()
        {
            lock (syncRoot)
            {
                // Start runs even when a previous run is marked as running; the flag only tells
                // StopBitmaps whether a Stop is due. The grid extent is read from
                // mappingPoints.GridSize on each start.
                createBitmapsWorker.Start(new ViewportSettings(currentLevels, resolutionSettings.HighestLevelInterval, currentMode, mappingPoints.GridSize.Min.X, mappingPoints.GridSize.Max.X, mappingPoints.GridSize.Min.Y, mappingPoints.GridSize.Max.Y));
                bitmapsRunning = true;
            }
        }

        private void OnLevelSpectraChanged()
        {
            // An empty Items list stops any running bitmaps and enqueues nothing.
            if (!levelSpectra.Items.Any())
            {
                StopBitmaps();
                return;
            }
            // Max compares the ViewFlags2 values that FindLowest returns for each sample's
            // Resolution, so a single sample can raise the value passed on for all of them.
            ViewFlags2 highestLevel = levelSpectra.Items.Select(sample => SpectrumExtensions.FindLowest(sample.Resolution)).Max();
            // The interval is read from MainForm.Settings2 at enqueue time; the result comes back
            // through OnLevelsComputed.
            computeMappingLevelsWorker.Enqueue(new LayoutParams(levelSpectra.Items, highestLevel, MainForm.Settings2.DistributionInternalInterval, null));
        }
    }

    /// <summary>
    /// Keeps the dependencies and builds a new session on each Begin. Every session shares the
    /// mapping points, color spectrum, workers and settings, gets its own calculator from
    /// calculatorFactory, and asks levelSpectraFactory for its own spectra object.
    /// </summary>
    internal class SideviewMappingSessionFactory : IScopeFactory2
    {
        private readonly IViewPort colorSpectrum;
        private readonly IJobQueue computeMappingLevelsWorker;
        private readonly IInputSource createBitmapsWorker;
        private readonly IWorkerFactory calculationChainFactory;
        private readonly ISolverFactory calculatorFactory;
        private readonly IItemGroupProvider levelSpectraFactory;
        private readonly IDataModel mappingPoints;
        private readonly IMeasurementSource resolutionSettings;
        private readonly ISettingsSource mappingSettings;
        private readonly IValidity simulationSettings;

        public SideviewMappingSessionFactory(IInputSource createSideviewMappingBitmapsWorker, IJobQueue computeMappingLevelsWorkerQueue, IViewPort colorSpectrumView, IMeasurementSource mappingResolutionSettings, ISettingsSource mappingSettingsSource, IDataModel mappingPointsDataObject, IItemGroupProvider levelSpectraDataObjectFactory, IValidity simulationSettingsDataObject, IWorkerFactory directSoundCalculationChainFactory, ISolverFactory directSoundCalculatorFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(createSideviewMappingBitmapsWorker, "createSideviewMappingBitmapsWorker");
            ArgumentGuard.ThrowIfNullNamed(computeMappingLevelsWorkerQueue, "computeMappingLevelsWorker");
            ArgumentGuard.ThrowIfNullNamed(colorSpectrumView, "colorSpectrum");
            ArgumentGuard.ThrowIfNullNamed(mappingResolutionSettings, "mappingResolutionSettings");
            ArgumentGuard.ThrowIfNullNamed(mappingSettingsSource, "mappingSettings");
            ArgumentGuard.ThrowIfNullNamed(mappingPointsDataObject, "mappingPointsDataObject");
            ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
            ArgumentGuard.ThrowIfNullNamed(simulationSettingsDataObject, "simulationSettingsDataObject");
            ArgumentGuard.ThrowIfNullNamed(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
            ArgumentGuard.ThrowIfNullNamed(directSoundCalculatorFactory, "directSoundCalculatorFactory");
            createBitmapsWorker = createSideviewMappingBitmapsWorker;
            computeMappingLevelsWorker = computeMappingLevelsWorkerQueue;
            colorSpectrum = colorSpectrumView;
            resolutionSettings = mappingResolutionSettings;
            mappingSettings = mappingSettingsSource;
            mappingPoints = mappingPointsDataObject;
            levelSpectraFactory = levelSpectraDataObjectFactory;
            simulationSettings = simulationSettingsDataObject;
            calculationChainFactory = directSoundCalculationChainFactory;
            calculatorFactory = directSoundCalculatorFactory;
        }

        public IDisposable Begin(IGainHandle calculationProgress)
        {
            // The progress handle is the only per-call input; disposing the returned session
            // releases its calculation chain.
            return new SideviewMappingSession(createBitmapsWorker, computeMappingLevelsWorker, colorSpectrum, resolutionSettings, mappingSettings, mappingPoints, levelSpectraFactory, simulationSettings, calculationChainFactory, calculationProgress, calculatorFactory.Create());
        }
    }

    /// <summary>
    /// A validity object whose IsValid is a constant true.
    /// </summary>
    internal class AlwaysEnabledSimulationSettings : Agents.DataObject, IValidity, Agents.IWorkItem
    {
        public AlwaysEnabledSimulationSettings()
            : base(DataObjectType.StandardObject)
        {
        }

        public bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    internal class SimulationSettingsDataObjectFactory : IStreamSource
    {
        public IValidity Create()
        {
            // Each call returns a new instance.
            return new AlwaysEnabledSimulationSettings();
        }
    }

    /// <summary>
    /// Ties validity to the mapping on/off switch and forwards that switch's changes to a
    /// replaceable callback.
    /// </summary>
    internal class SimulationSettingsFromMapping : Agents.DataObject, IValidity, Agents.IWorkItem
    {
        private readonly ISettingsSource mappingSettings;
        private Action changed;

        public bool IsValid
        {
            get
            {
                // Read live on each access rather than cached.
                return mappingSettings.MappingOn;
            }
        }

        public Action Changed
        {
            get
            {
                return changed;
            }
            set
            {
                changed = value;
            }
        }

        public SimulationSettingsFromMapping(ISettingsSource settings)
            : base(DataObjectType.StandardObject)
        {
            // Checked before the subscription below, so a null source throws ArgumentNullException
            // instead of failing at the event hookup.
            EnsureNotNull(settings);
            // Set before subscribing, so the handler has a callback to call from the first
            // notification.
            Changed = Pause;
            mappingSettings = settings;
            mappingSettings.MappingOnChanged += OnMappingOnChanged;
        }

        private static void EnsureNotNull(ISettingsSource settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("mappingSettings");
            }
        }

        private void OnMappingOnChanged()
        {
            Changed();
        }
    }

    /// <summary>
    /// Mirrors the summation enabled flag and limit frequency as IsActive and Threshold, and
    /// refreshes them on each settings change.
    /// </summary>
    internal class SoundPressureSummationDataObject : Agents.DataObject, IRange, Agents.IWorkItem
    {
        private readonly IValueSource summationSettings;
        private Action changed;

        public Action Changed
        {
            get
            {
                return changed;
            }
            set
            {
                changed = value;
            }
        }

        public bool IsActive
        {
            get;
            private set;
        }

        public double Threshold
        {
            get;
            private set;
        }

        public SoundPressureSummationDataObject(IValueSource soundPressureSummationSettings)
            : base(DataObjectType.StandardObject)
        {
            summationSettings = soundPressureSummationSettings;
            if (soundPressureSummationSettings == null)
            {
                throw new ArgumentNullException("soundPressureSummationSettings");
            }
            // Takes a snapshot at construction; IsActive and Threshold change only when
            // SoundPressureSummationChanged fires.
            ReadSettings();
            summationSettings.SoundPressureSummationChanged += OnSettingsChanged;
            Changed = Pause;
        }

        private void ReadSettings()
        {
            IsActive = summationSettings.SoundPressureSummationComplexEnabled;
            Threshold = summationSettings.SoundPressureSummationLimitFrequency;
        }

        private void OnSettingsChanged()
        {
            // The settings are reread before Changed runs, so the callback sees the new IsActive
            // and Threshold.
            ReadSettings();
            Changed();
        }
    }

    /// <summary>
    /// Collapses project change stages and two item collections into a single Changed callback,
    /// which starts as Pause.
    /// </summary>
    internal class ProjectChangeNotifier2 : Agents.DataObject
    {
        private s4ob.ObservableStore<s4sogll.SourcePlacement> firstItems;
        private s4ob.ObservableStore<s4sogll.TimedSample> secondItems;
        private Action changed;

        public Action Changed
        {
            get
            {
                return changed;
            }
            set
            {
                changed = value;
            }
        }

        public ProjectChangeNotifier2(ISoundSourceItem sourceItem)
            : base(DataObjectType.StandardObject)
        {
            Changed = Pause;
            sourceItem.Changed2 += OnProjectChanged;
            firstItems = sourceItem.Extent.GetCollection<s4sogll.SourcePlacement>();
            // GetItems is called after each handler is attached, in the same order for both
            // collections.
            firstItems.ItemsChanged += changes => OnItemsChanged();
            firstItems.GetItems();
            secondItems = sourceItem.Extent.GetCollection<s4sogll.TimedSample>();
            secondItems.ItemsChanged += changes => OnItemsChanged();
            // secondItems routes both ItemsChanged and ItemsAdded to Changed, while firstItems
            // routes only ItemsChanged.
            secondItems.ItemsAdded += OnItemsChanged;
            secondItems.GetItems();
        }

        private void OnProjectChanged(object sender, ProjectStageChangeArgs args)
        {
            if (args.Stage == ProjectChangedStage.Undo && args.Stage == ProjectChangedStage.Redo)
            {
                return;
            }
            if (args.Stage == ProjectChangedStage.MouseMove && args.Stage == ProjectChangedStage.FinishedDragging)
            {
                return;
            }
            // A Drag stage returns without calling Changed.
            if (args.Stage == ProjectChangedStage.Drag)
            {
                return;
            }
            Changed();
        }

        private void OnItemsChanged()
        {
            Changed();
        }

        /// <summary>
        /// Matches the ItemsAdded signature and ignores the items, since Changed takes no
        /// arguments.
        /// </summary>
        private void OnItemsChanged(IEnumerable<s4sogll.TimedSample> items)
        {
            OnItemsChanged();
        }
    }
}
