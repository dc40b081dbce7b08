/*
 * Creates one AcousticSourceSimulation per Create call. The constructor stores four collaborators
 * that every simulation from this factory shares: the data object factory, the input signal
 * provider, the observable series of source groups and the job runner factory. Create adds the
 * per-run inputs and passes everything on to the simulation. The simulation's constructor hands
 * work to a job runner at once.
 */
using System.Threading;
using Geometry;

namespace Licensing
{
  class AcousticSimulationFactory : IWorkerFactory
  {
    private readonly IResolverFactory2 dataObjectFactory;
    private readonly IItemLocator inputSignalProvider;
    private readonly IJobRunnerFactory agentFactory;
    private readonly IObservableSeries<ISourceGroup> acousticSources;

    public AcousticSimulationFactory(
      IResolverFactory2 acousticSourceDataObjectFactory, 
      IItemLocator acousticSourceInputSignalProvider,
      IObservableSeries<ISourceGroup> modelObjectsCollection, 
      IJobRunnerFactory directSoundSimulationAgentFactory)
    {
      ArgumentGuard.ThrowIfNullNamed(acousticSourceDataObjectFactory, nameof(acousticSourceDataObjectFactory));
      ArgumentGuard.ThrowIfNullNamed(acousticSourceInputSignalProvider, nameof(acousticSourceInputSignalProvider));
      ArgumentGuard.ThrowIfNullNamed(modelObjectsCollection, nameof(modelObjectsCollection));
      ArgumentGuard.ThrowIfNullNamed(directSoundSimulationAgentFactory, nameof(directSoundSimulationAgentFactory));

      this.dataObjectFactory = acousticSourceDataObjectFactory;
      this.inputSignalProvider = acousticSourceInputSignalProvider;
      this.acousticSources = modelObjectsCollection;
      this.agentFactory = directSoundSimulationAgentFactory;
    }

    /// <summary>
    /// Every reference argument is checked here. The check on directSoundCalculator matters most,
    /// because the simulation's constructor passes it to the job runner factory without checking
    /// it.
    /// </summary>
    public IThreadWorker Create(
      IValidity simulationSettingsDataObject, 
      IDataModel mappingPointsDataObject, 
      IItemGroup levelSpectraDataObject, 
      IGainHandle progress,
      ISolver directSoundCalculator,
      bool isSerialFixQuest,
      ThreadPriority trd)
    {
      ArgumentGuard.ThrowIfNullNamed(simulationSettingsDataObject, nameof(simulationSettingsDataObject));
      ArgumentGuard.ThrowIfNullNamed(mappingPointsDataObject, nameof(mappingPointsDataObject));
      ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObject, nameof(levelSpectraDataObject));
      ArgumentGuard.ThrowIfNullNamed(progress, nameof(progress));
      ArgumentGuard.ThrowIfNullNamed(directSoundCalculator, nameof(directSoundCalculator));

      // The simulation's constructor already hands the sources in the series to its job runner, so
      // work has been submitted by the time this returns.
      return new AcousticSourceSimulation(this.dataObjectFactory, this.inputSignalProvider, this.acousticSources, simulationSettingsDataObject, mappingPointsDataObject, levelSpectraDataObject, this.agentFactory, progress, directSoundCalculator, isSerialFixQuest, trd);
    }
  }
}
