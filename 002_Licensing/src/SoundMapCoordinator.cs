/*
 * Keeps one mapping pipeline for each member of each audience zone and turns their results into
 * level statistics and map bitmaps. Adding a member creates a stream mapper, data model, mapping
 * sink, item group, availability monitor, progress handle and calculation worker. Removing a
 * member tears these down again; each part sits in a dictionary keyed by the member. When any item
 * group changes, the coordinator rebuilds the flat sample list and queues a level computation. Its
 * completion may update the colour range and then restarts bitmap rendering. Settings changes
 * requeue the levels, and checked view changes restart the bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Licensing
{
    internal class SoundMapCoordinator : IDisposable
    {
        private readonly IEventBinder eventBinder;

        private readonly IGainController progress;

        private readonly ISettingsSource settings;

        private readonly ISolver solver;

        private readonly IObservableSeries<IGroupNode2> zones;

        private readonly IViewPort viewPort;

        private readonly IWorkerFactory workerFactory;

        private readonly IItemGroupProvider groupProvider;

        private readonly IController bitmapsWorker;

        private readonly IJobQueue levelsWorker;

        private readonly IModelFactory pointsFactory;

        private readonly IMeasurementSource resolutionSettings;

        private readonly IValidity simulationSettings;

        private readonly ILookupService lookupService;

        /// <summary>
        /// Largest FindLowest value over the current samples, or None when there are none; it is
        /// sent with every levels and bitmap request.
        /// </summary>
        private ViewFlags2 highestFlags;

        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Keeps each zone's ItemsAdded lambda, so UnsubscribeZone can detach the same delegate
        /// instance; a newly built lambda would not match.
        /// </summary>
        private readonly Dictionary<IGroupNode2, Action<IEnumerable<IEditableItem>>> zoneHandlers = new Dictionary<IGroupNode2, Action<IEnumerable<IEditableItem>>>();

        /// <summary>
        /// Per-item pipeline parts: AddItems fills these dictionaries for an item and RemoveItems
        /// empties them together, keeping their keys in step.
        /// </summary>
        private readonly Dictionary<IEditableItem, s4ob.IMappingSink> mappingSinks = new Dictionary<IEditableItem, s4ob.IMappingSink>();

        private readonly Dictionary<IEditableItem, IThreadWorker> workers = new Dictionary<IEditableItem, IThreadWorker>();

        private readonly Dictionary<IEditableItem, IItemGroup> levelGroups = new Dictionary<IEditableItem, IItemGroup>();

        private readonly Dictionary<IEditableItem, IDataModel> dataModels = new Dictionary<IEditableItem, IDataModel>();

        private readonly Dictionary<IEditableItem, IStreamMapper> streamMappers = new Dictionary<IEditableItem, IStreamMapper>();

        private readonly Dictionary<IEditableItem, SpectraAvailabilityMonitor> availabilityMonitors = new Dictionary<IEditableItem, SpectraAvailabilityMonitor>();

        private readonly Dictionary<IEditableItem, IGainHandle> gainHandles = new Dictionary<IEditableItem, IGainHandle>();

        /// <summary>
        /// Guards the dataModels addition and the removal block in RemoveItems.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Flat list of every item group's samples, replaced rather than changed in place, and
        /// passed by reference to levels and bitmap requests.
        /// </summary>
        private List<Sample> samples = new List<Sample>();

        /// <summary>
        /// Every argument must be non-null; the solver factory is used only here, creating one
        /// solver shared by all workers.
        /// </summary>
        public SoundMapCoordinator(ILookupService surfaceFactory, IObservableSeries<IGroupNode2> audienceZones, IJobQueue mappingLevelsWorker, IController mappingBitmapsWorker, IViewPort colorSpectrumHelper, IMeasurementSource mappingResolutionSettings, IModelFactory mappingPointsFactory, IEventBinder agentFactory, IItemGroupProvider levelSpectraDataObjectFactory, IWorkerFactory directSoundCalculationChainFactory, IValidity simulationSettingsDataObject, IGainController aggregatedProgress, ISettingsSource mappingSettings, ISolverFactory directSoundCalculatorFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(surfaceFactory, "surfaceFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(audienceZones, "audienceZones");
            Validation.ArgumentGuard.ThrowIfNullNamed(mappingLevelsWorker, "mappingLevelsWorker");
            Validation.ArgumentGuard.ThrowIfNullNamed(mappingBitmapsWorker, "mappingBitmapsWorker");
            Validation.ArgumentGuard.ThrowIfNullNamed(colorSpectrumHelper, "colorSpectrumHelper");
            Validation.ArgumentGuard.ThrowIfNullNamed(mappingResolutionSettings, "mappingResolutionSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(mappingPointsFactory, "mappingPointsFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(agentFactory, "agentFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(simulationSettingsDataObject, "simulationSettingsDataObject");
            Validation.ArgumentGuard.ThrowIfNullNamed(aggregatedProgress, "aggregatedProgress");
            Validation.ArgumentGuard.ThrowIfNullNamed(mappingSettings, "mappingSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(directSoundCalculatorFactory, "directSoundCalculatorFactory");
            lookupService = surfaceFactory;
            zones = audienceZones;
            levelsWorker = mappingLevelsWorker;
            bitmapsWorker = mappingBitmapsWorker;
            viewPort = colorSpectrumHelper;
            resolutionSettings = mappingResolutionSettings;
            pointsFactory = mappingPointsFactory;
            eventBinder = agentFactory;
            groupProvider = levelSpectraDataObjectFactory;
            workerFactory = directSoundCalculationChainFactory;
            simulationSettings = simulationSettingsDataObject;
            progress = aggregatedProgress;
            settings = mappingSettings;
            solver = directSoundCalculatorFactory.Create();
            // Existing zones are set up before ItemsAdded is hooked, so each zone is added once.
            AddZones(zones.Items);
            colorSpectrumHelper.Changed += OnViewChanged;
            levelsWorker.Completed += OnLevelsCompleted;
            zones.ItemsAdded += AddZones;
            zones.ItemsRemoved += RemoveZones;
            settings.FrequencyChanged += RecalculateLevels;
            settings.BandwidthChanged += RecalculateLevels;
            settings.WeightingChanged += RecalculateLevels;
            settings.RelativeChanged += RecalculateLevels;
            settings.RelativeRangeDbChanged += RecalculateLevels;
        }

        /// <summary>
        /// Detaches the zone and settings events, then removes every zone's members and
        /// subscriptions; later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            zones.ItemsAdded -= AddZones;
            zones.ItemsRemoved -= RemoveZones;
            settings.FrequencyChanged -= RecalculateLevels;
            settings.BandwidthChanged -= RecalculateLevels;
            settings.WeightingChanged -= RecalculateLevels;
            settings.RelativeChanged -= RecalculateLevels;
            settings.RelativeRangeDbChanged -= RecalculateLevels;
            RemoveZones(zones.Items);
            disposed = true;
        }

        private void StopBitmaps()
        {
            bitmapsWorker.Stop();
        }

        /// <summary>
        /// Runs when the levels worker finishes; levels.Current.StartTime and StopTime carry the
        /// minimum and maximum sample levels. When Weighting is 2 the AutoSNRatio setting decides
        /// whether the range is set, otherwise AutoDirectSPL.
        /// </summary>
        private void OnLevelsCompleted(object sender, IStateView levels)
        {
            // The top view's colour range follows its levels, as the side view's follows its own.
            if (MainForm.Settings2.MappingSettingsWeighting == 2 ? MainForm.Settings2.MappingColorSpectrumAutoSNRatio : MainForm.Settings2.MappingColorSpectrumAutoDirectSPL)
            {
                viewPort.SetTvRange(levels.Current.StartTime, levels.Current.StopTime);
                // The side view's colours are built on the top view's range too: its map is drawn again on the notice.
                viewPort.RaiseChanged(this, true, false);
            }
            // Bitmaps are restarted whether or not the range was set.
            StartBitmaps();
        }

        /// <summary>
        /// Only a change whose state is checked restarts rendering.
        /// </summary>
        private void OnViewChanged(object sender, ItemState state)
        {
            if (state.IsChecked)
            {
                StartBitmaps();
            }
        }

        /// <summary>
        /// Uses the current samples list, highestFlags and the top view's range, plus the
        /// relative-mode settings read at this moment.
        /// </summary>
        private void StartBitmaps()
        {
            bitmapsWorker.Start(new RenderOptions(samples, resolutionSettings.HighestLevelInterval, highestFlags, viewPort.CloneTvRange(), true, MainForm.Settings2.MappingSettingsRelative, MainForm.Settings2.MappingSettingsRelativeRangeDb));
        }

        private void OnLevelsChanged()
        {
            // Rendering stops first, since the samples it uses are about to be replaced.
            StopBitmaps();
            samples = new List<Sample>();
            foreach (var entry in levelGroups)
            {
                foreach (var sample in entry.Value.Items)
                {
                    // Each sample takes its item's Tag, which the levels worker matches against a
                    // request's Shapes.
                    sample.Tag = entry.Key.Tag;
                }
            }
            // A new list is built each time, so a list already handed to a worker is not changed.
            samples = new List<Sample>(levelGroups.Values.SelectMany((IItemGroup group) => group.Items)).ToList();
            if (samples.Any())
            {
                // An empty list gives None, and RecalculateLevels then queues nothing.
                highestFlags = samples.Select((Sample sample) => SpectrumExtensions.FindLowest(sample.Resolution)).Max();
            }
            else
            {
                highestFlags = ViewFlags2.None;
            }
            RecalculateLevels();
        }

        /// <summary>
        /// Also handles the frequency, bandwidth, weighting and relative settings events. With no
        /// samples nothing is queued. Shapes is passed as null, so the worker keeps no zone
        /// statistics and its Previous result is null.
        /// </summary>
        private void RecalculateLevels()
        {
            if (samples.Count > 0)
            {
                levelsWorker.Enqueue(new LayoutParams(samples, highestFlags, MainForm.Settings2.DistributionInternalInterval, null));
            }
        }

        /// <summary>
        /// Each zone's members are removed before its handlers are detached.
        /// </summary>
        private void RemoveZones(IEnumerable<IGroupNode2> removedZones)
        {
            foreach (IGroupNode2 zone in removedZones)
            {
                RemoveItems(zone.Members);
                UnsubscribeZone(zone);
            }
        }

        /// <summary>
        /// Each zone is subscribed before its current members are added.
        /// </summary>
        private void AddZones(IEnumerable<IGroupNode2> addedZones)
        {
            foreach (IGroupNode2 zone in addedZones)
            {
                SubscribeZone(zone);
                AddItems(zone.Members, zone);
            }
        }

        /// <summary>
        /// The lambda captures the zone, so members added later are mapped within it;
        /// zoneHandlers.Add throws if the zone is already subscribed.
        /// </summary>
        private void SubscribeZone(IGroupNode2 zone)
        {
            Action<IEnumerable<IEditableItem>> action = delegate (IEnumerable<IEditableItem> items)
            {
                AddItems(items, zone);
            };
            zoneHandlers.Add(zone, action);
            zone.ItemsAdded += action;
            zone.ItemsRemoved += RemoveItems;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a zone that was never subscribed.
        /// </summary>
        private void UnsubscribeZone(IGroupNode2 zone)
        {
            zone.ItemsRemoved -= RemoveItems;
            zone.ItemsAdded -= zoneHandlers[zone];
            zoneHandlers.Remove(zone);
        }

        /// <summary>
        /// Dictionary.Add throws if an item is already mapped, after the parts built before that
        /// point were created.
        /// </summary>
        private void AddItems(IEnumerable<IEditableItem> items, IGroupNode2 zone)
        {
            foreach (IEditableItem item in items)
            {
                IStreamMapper streamMapper = lookupService.Lookup(item, zone);
                streamMappers.Add(item, streamMapper);
                IDataModel dataModel = pointsFactory.CreateMappingPoints();
                lock (syncRoot)
                {
                    dataModels.Add(item, dataModel);
                }
                // The sink connects the item's stream mapper to its data model.
                mappingSinks.Add(item, eventBinder.CreateMappingSink(streamMapper, dataModel));
                IItemGroup itemGroup = groupProvider.Create();
                levelGroups.Add(item, itemGroup);
                SpectraAvailabilityMonitor monitor = new SpectraAvailabilityMonitor(item, itemGroup);
                availabilityMonitors.Add(item, monitor);
                // Any later change of this group rebuilds the sample list and requeues the levels.
                itemGroup.Changed += OnLevelsChanged;
                IGainHandle gainHandle = new ProgressReporter2();
                // Every worker gets the shared solver and runs at below-normal thread priority.
                IThreadWorker worker = workerFactory.Create(simulationSettings, dataModel, itemGroup, gainHandle, solver, true, ThreadPriority.BelowNormal);
                workers.Add(item, worker);
                // The handle is attached to the aggregated progress and kept, so RemoveItems can
                // detach it.
                progress.Attach(gainHandle);
                gainHandles.Add(item, gainHandle);
            }
        }

        /// <summary>
        /// The indexers throw KeyNotFoundException for an item that was never added.
        /// </summary>
        private void RemoveItems(IEnumerable<IEditableItem> items)
        {
            foreach (IEditableItem item in items)
            {
                // The sink is stopped first, before the parts it feeds are disposed.
                mappingSinks[item].Stop();
                lock (syncRoot)
                {
                    // Changed is unhooked before disposal, so this group no longer triggers
                    // OnLevelsChanged.
                    levelGroups[item].Changed -= OnLevelsChanged;
                    workers[item].Dispose();
                    workers.Remove(item);
                    dataModels.Remove(item);
                    levelGroups.Remove(item);
                    availabilityMonitors[item].Dispose();
                    availabilityMonitors.Remove(item);
                }
                ((IDisposable)streamMappers[item]).Dispose();
                streamMappers.Remove(item);
                mappingSinks.Remove(item);
                progress.Detach(gainHandles[item]);
                gainHandles.Remove(item);
            }
        }
    }
}
