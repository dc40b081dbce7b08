/*
 * Assembles one combined handle that watches every filter source affecting a sound source or a
 * panel. Each public method joins network-wide monitors with monitors for the given object's own
 * settings and hands the sequence to the injected combiner. The monitors come from iterators, so
 * they are created only as the combiner enumerates them, and each further enumeration creates new
 * ones.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
	[Export]
	internal class CompositeFilterProvider : IHandleFactoryD, IHandleFactoryE
	{
		private readonly IDocumentState documentState;
		private readonly IHandleFactoryA playSignalFactory;
		private readonly IHandleFactoryB commonControlsFactory;
		private readonly IShapeBuilder processingDefinitionBuilder;
		private readonly IHandleCombiner combiner;

		public CompositeFilterProvider(IDocumentState focusObservableFeatures
            , IHandleFactoryA playSignal
			, IHandleFactoryB commonControls
			, IShapeBuilder playableProcessingDefinition
			, IHandleCombiner compositeFactory
		)
		{
			documentState = focusObservableFeatures;
			playSignalFactory = playSignal;
			commonControlsFactory = commonControls;
			processingDefinitionBuilder = playableProcessingDefinition;
			combiner = compositeFactory;
		}

        public IHandle CreateForSource(IProvider device)
        {
            // Network monitors come first; for a device only its filter bank is watched, with no
            // audible-state monitor.
            var factories = CreateMonitors().Concat(CreateMonitors(device));
            return Combine(factories);
        }

        public IHandle CreateForSlope(IPanelModel dsp)
        {
            // Unlike a device, a panel's settings get both a filter bank monitor and an
            // audible-state monitor.
            var factories = CreateMonitors().Concat(CreateMonitors(dsp));
            return Combine(factories);
        }

        private IEnumerable<IHandle> CreateMonitors()
        {
            // Both network monitors watch the same Network object, read from the document state at
            // enumeration time.
            var soundSource = documentState.soundGroupManager.Network;
            var monitor = commonControlsFactory.CreateFilterBankMonitor(soundSource);
            yield return monitor;

            yield return playSignalFactory.CreateAudibleStateMonitor(soundSource);
        }

        private IEnumerable<IHandle> CreateMonitors(IProvider device)
        {
            var settings = processingDefinitionBuilder.GetSourceGeometry(device);
            var monitor = commonControlsFactory.CreateFilterBankMonitor(settings);
            yield return monitor;
        }

        private IEnumerable<IHandle> CreateMonitors(IPanelModel dsp)
        {
            var settings = processingDefinitionBuilder.GetSourceGeometry(dsp);
            var monitor = commonControlsFactory.CreateFilterBankMonitor(settings);
            yield return monitor;

            yield return playSignalFactory.CreateAudibleStateMonitor(settings);
        }

        private IHandle Combine(IEnumerable<IHandle> factories)
        {
            return combiner.Combine(factories);
        }
	}
}
