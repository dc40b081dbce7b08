/*
 * Keeps a level-line mapping calculation running and sends its output on to a job queue. The
 * constructor builds a calculation chain that writes into an output item group created and owned
 * here. The chain is fed mapping points built from the given level line points. Two events are
 * then watched: a change in the active sound source members and a change in the output group. Each
 * event either enqueues a new job built from the output items or, when the output is empty, asks
 * the queue to process; both paths share one lock. Dispose detaches those handlers and releases
 * the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Licensing
{
    internal class LevelLineMappingController : IDisposable
    {
        /// <summary>
        /// Created in the constructor and disposed in Dispose; it is never handed out, so its
        /// lifetime belongs to this controller.
        /// </summary>
        private readonly IThreadWorker directSoundCalculationChain;
        private readonly IItemGroup levelSpectraDataObject;
        private readonly IJobQueue myHWorker;
        /// <summary>
        /// Serializes the enqueue and process calls on the job queue, so the two handlers never
        /// drive the queue at the same time, whatever thread raises their events.
        /// </summary>
        private readonly object myHWorkerSync = new object();
        private readonly IGroupState activeSoundSources;

        public LevelLineMappingController(
            IStatusReporter levelLinePoints,
            IJobQueue mappingLevelsWorker,
            IConfigBuilder levelLineMappingPointsDataObjectFactory,
            IWorkerFactory directSoundCalculationChainFactory,
            IItemGroupProvider levelSpectraDataObjectFactory,
            IStreamSource simulationSettingsAlwaysOnDataObjectFactory,
            IGroupState activeSoundSources,
            ISolverFactory directSoundCalculatorFactory)
        {
            if (levelLinePoints == null) throw new ArgumentNullException("levelLinePoints");
            if (mappingLevelsWorker == null) throw new ArgumentNullException("mappingLevelsWorker");
            if (levelLineMappingPointsDataObjectFactory == null) throw new ArgumentNullException("levelLineMappingPointsDataObjectFactory");
            if (directSoundCalculationChainFactory == null) throw new ArgumentNullException("directSoundCalculationChainFactory");
            if (levelSpectraDataObjectFactory == null) throw new ArgumentNullException("levelSpectraDataObjectFactory");
            if (simulationSettingsAlwaysOnDataObjectFactory == null) throw new ArgumentNullException("simulationSettingsAlwaysOnDataObjectFactory");
            if (activeSoundSources == null) throw new ArgumentNullException("activeSoundSources");
            if (directSoundCalculatorFactory == null) throw new ArgumentNullException("directSoundCalculatorFactory");

            myHWorker = mappingLevelsWorker;
            this.activeSoundSources = activeSoundSources;
            levelSpectraDataObject = levelSpectraDataObjectFactory.Create();
            // The chain writes into levelSpectraDataObject, the same group whose Changed event is
            // watched below, so each result it publishes leads to a new job. Progress goes to a
            // NullProgress, and false and ThreadPriority.Normal are passed through unchanged.
            directSoundCalculationChain = directSoundCalculationChainFactory.Create(
                simulationSettingsAlwaysOnDataObjectFactory.Create(),
                levelLineMappingPointsDataObjectFactory.Build(levelLinePoints),
                levelSpectraDataObject,
                new NullProgress(),
                directSoundCalculatorFactory.Create(),
                false,
                ThreadPriority.Normal);
            activeSoundSources.MembersChanged += HandleActivesSoundSourcesCollectionChanged;
            levelSpectraDataObject.Changed += HandleCollectionChanged;
        }

        /// <summary>
        /// Handlers are detached before the chain is disposed, so an event arriving during or after
        /// disposal cannot queue work based on a released chain.
        /// </summary>
        public void Dispose()
        {
            activeSoundSources.MembersChanged -= HandleActivesSoundSourcesCollectionChanged;
            levelSpectraDataObject.Changed -= HandleCollectionChanged;
            directSoundCalculationChain.Dispose();
        }

        /// <summary>
        /// The changed member list is ignored; any membership change re-sends the current output
        /// items.
        /// </summary>
        private void HandleActivesSoundSourcesCollectionChanged(IEnumerable<IPanelModel> soundSources)
        {
			UpdateMappingLevelsWorker();
        }

        private void HandleCollectionChanged()
		{
			// An empty output group is never sent as a job; the queue is told to process instead.
			if (!levelSpectraDataObject.Items.Any())
			{
				StopDoingIfLevelLineCalculationIsNecessary();
				return;
			}
            UpdateMappingLevelsWorker();
        }

        private void UpdateMappingLevelsWorker()
		{
			lock (myHWorkerSync)
			{
				// Combines every item's Resolution flags with bitwise OR, starting from None, then
				// reduces the union to the single value FindHighest picks. An empty group leaves
				// the union at None, which can reach this point through the membership-change
				// path.
				var resultClass = levelSpectraDataObject.Items
					.Select(point => point.Resolution)
					.Aggregate(ViewFlags2.None, (first, second) => first | second);
				resultClass = SpectrumExtensions.FindHighest(resultClass);
				// The job carries the output's Items together with the chosen flag, 1f and null.
				myHWorker.Enqueue(new LayoutParams(levelSpectraDataObject.Items, resultClass, 1f, null));
			}
		}

        private void StopDoingIfLevelLineCalculationIsNecessary()
        {
			lock (myHWorkerSync)
			{
				myHWorker.Process();
			}
        }
    }
}
