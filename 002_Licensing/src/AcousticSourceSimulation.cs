/*
 * Keeps one job running on a job runner for each source group in an observable series. The
 * constructor builds the runner from the settings, mapping points, spectra, progress and
 * calculator. It then starts a job for every group already in the series and follows the series'
 * add and remove events. The dataObjects map links each group to the data object passed to Run,
 * which lets a removal cancel that job. Dispose stops the runner and unsubscribes. Priority
 * reports the runner's priority.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Geometry;

namespace Licensing
{
  class AcousticSourceSimulation : IThreadWorker, IDisposable
  {
    private readonly IResolverFactory2 dataObjectFactory;
    private readonly IItemLocator inputSignalProvider;
    private readonly IObservableSeries<ISourceGroup> acousticSources;
    private readonly IJobRunner jobRunner;
    /// <summary>
    /// Maps each source group to the data object handed to the job runner, so a removal can cancel
    /// exactly that job.
    /// </summary>
    private readonly Dictionary<ISourceGroup, IExportableNode> dataObjects = new Dictionary<ISourceGroup, IExportableNode>();

    public AcousticSourceSimulation(
      IResolverFactory2 acousticSourceDataObjectFactory,
      IItemLocator acousticSourceInputSignalProvider,
      IObservableSeries<ISourceGroup> acousticSources,
      IValidity simulationSettingsDataObject,
      IDataModel mappingPointsDataObject,
      IItemGroup levelSpectraDataObject,
      IJobRunnerFactory directSoundSimulationAgentFactory,
      IGainHandle calculationProgress,
      ISolver directSoundCalculator,
      bool isSerialFixQuest,
      ThreadPriority trd )
    {
      ArgumentGuard.ThrowIfNullNamed(acousticSourceDataObjectFactory, nameof(acousticSourceDataObjectFactory));
      ArgumentGuard.ThrowIfNullNamed(acousticSourceInputSignalProvider, nameof(acousticSourceInputSignalProvider));
      ArgumentGuard.ThrowIfNullNamed(acousticSources, nameof(acousticSources));
      ArgumentGuard.ThrowIfNullNamed(simulationSettingsDataObject, nameof(simulationSettingsDataObject));
      ArgumentGuard.ThrowIfNullNamed(mappingPointsDataObject, nameof(mappingPointsDataObject));
      ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObject, nameof(levelSpectraDataObject));
      ArgumentGuard.ThrowIfNullNamed(directSoundSimulationAgentFactory, nameof(directSoundSimulationAgentFactory));
      ArgumentGuard.ThrowIfNullNamed(calculationProgress, nameof(calculationProgress));

      dataObjectFactory = acousticSourceDataObjectFactory;
      inputSignalProvider = acousticSourceInputSignalProvider;
      this.acousticSources = acousticSources;

      jobRunner = directSoundSimulationAgentFactory.Create(
        mappingPointsDataObject, 
        simulationSettingsDataObject, 
        levelSpectraDataObject, 
        calculationProgress, 
        directSoundCalculator,
        isSerialFixQuest, trd);

      // Groups already in the series get their jobs here. The subscriptions below handle only
      // later add and remove events.
      this.OnSourcesAdded(acousticSources.Items);

      acousticSources.ItemsAdded += this.OnSourcesAdded;
      acousticSources.ItemsRemoved += this.OnSourcesRemoved;
    }

    public void Dispose()
    {
      // Stops all work, then detaches from the series so that later additions or removals no
      // longer start or cancel jobs.
      jobRunner.Stop();

      acousticSources.ItemsAdded -= this.OnSourcesAdded;
      acousticSources.ItemsRemoved -= this.OnSourcesRemoved;
    }

    public ThreadPriority Priority
    {
      get
      {
        return jobRunner.Priority;
      }
    }

    private void OnSourcesRemoved(IEnumerable<ISourceGroup> sources)
    {
      foreach (var item in sources)
      {
        // Throws KeyNotFoundException for a group that has no entry, and the remaining groups in
        // that batch are then not processed.
        jobRunner.Cancel(dataObjects[item]);
        dataObjects.Remove(item);
      }
    }

    private void OnSourcesAdded(IEnumerable<ISourceGroup> sources)
    {
      foreach (var item in sources)
      {
        // The signal and the data object are both built before the dictionary entry is written and
        // the job is run. If either factory throws, the group is left with no entry.
        SoundSourceData signal = inputSignalProvider.Create(item);
        IExportableNode dataObject = dataObjectFactory.Create(item);
        dataObjects[item] = dataObject;
        jobRunner.Run(dataObject, signal);
      }
    }
  }
}
