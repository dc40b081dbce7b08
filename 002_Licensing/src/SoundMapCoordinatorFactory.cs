/*
 * Holds the dependencies of a sound map coordinator and creates a new one on each Subscribe call,
 * using the given progress aggregator. The coordinator is returned as an IDisposable. Disposing it
 * detaches the coordinator from zone and settings events and removes its pipelines. No argument is
 * checked here; a null dependency surfaces as an exception from the coordinator's constructor when
 * Subscribe is called. All coordinators from one factory share the same levels and bitmap workers
 * and the same zone collection, while each creates its own solver from the stored factory.
 */
namespace Licensing
{
    internal class SoundMapCoordinatorFactory : ISubscriber
    {
        private readonly IEventBinder eventBinder;

        private readonly IObservableSeries<IGroupNode2> zones;

        private readonly IViewPort viewPort;

        private readonly IWorkerFactory workerFactory;

        private readonly IItemGroupProvider groupProvider;

        private readonly IController bitmapsWorker;

        private readonly IJobQueue levelsWorker;

        private readonly IModelFactory pointsFactory;

        private readonly IMeasurementSource resolutionSettings;

        private readonly ISettingsSource settings;

        private readonly ISolverFactory solverFactory;

        private readonly IValidity simulationSettings;

        private readonly ILookupService lookupService;

        public SoundMapCoordinatorFactory(ILookupService surfaceFactory, IObservableSeries<IGroupNode2> audienceZones, IJobQueue mappingLevelsWorker, IController mappingBitmapsWorker, IViewPort colorSpectrumHelper, IMeasurementSource mappingResolutionSettings, IModelFactory mappingPointsFactory, IEventBinder agentFactory, IItemGroupProvider levelSpectraDataObjectFactory, IWorkerFactory directSoundCalculationChainFactory, IValidity simulationSettingsDataObject, ISettingsSource mappingSettings, ISolverFactory directSoundCalculatorFactory)
        {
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
            settings = mappingSettings;
            solverFactory = directSoundCalculatorFactory;
        }

        /// <summary>
        /// Each call builds a separate coordinator, and every one of them reacts to the same zones
        /// and settings.
        /// </summary>
        public System.IDisposable Subscribe(IGainController aggregatedProgress)
        {
            return new SoundMapCoordinator(lookupService, zones, levelsWorker, bitmapsWorker, viewPort, resolutionSettings, pointsFactory, eventBinder, groupProvider, workerFactory, simulationSettings, aggregatedProgress, settings, solverFactory);
        }
    }
}
