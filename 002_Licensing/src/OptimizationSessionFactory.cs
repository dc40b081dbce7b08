using s4fgi;
using s4gco;

namespace Licensing
{
	/// <summary>
	/// Makes the optimisation run of a sound source: its session's entry, its channels and the
	/// level calculator are taken fresh for each run.
	/// </summary>
	internal class OptimizationSessionFactory : ILifecycleFactory
	{
		private readonly IDocumentState document;
		private readonly IFirOptimizerViewFactory firModelFactory;
		private readonly IDrarovoOptimizerViewFactory drarovoModelFactory;
		private readonly IObjectBoxFactory objectBoxFactory;
		private readonly s4siso.IOptimizationFactory firOptimizationFactory;
		private readonly s4siso.IOptimizationFactory drarovoOptimizationFactory;
		private readonly ISpanSource spanSource;
		private readonly IModalHostControllerFactory windowService;
		private readonly IAcceptRule acceptRule;

		public OptimizationSessionFactory (
			IDocumentState document,
			IFirOptimizerViewFactory firModelFactory,
			IDrarovoOptimizerViewFactory drarovoModelFactory,
			IObjectBoxFactory objectBoxFactory,
			s4siso.IOptimizationFactory firOptimizationFactory,
			s4siso.IOptimizationFactory drarovoOptimizationFactory,
			ISpanSource spanSource,
			IModalHostControllerFactory windowService,
			IAcceptRule acceptRule) {
			this.document = document;
			this.firModelFactory = firModelFactory;
			this.drarovoModelFactory = drarovoModelFactory;
			this.objectBoxFactory = objectBoxFactory;
			this.firOptimizationFactory = firOptimizationFactory;
			this.drarovoOptimizationFactory = drarovoOptimizationFactory;
			this.spanSource = spanSource;
			this.windowService = windowService;
			this.acceptRule = acceptRule;
		}

		public ILifecycle CreateSession (ISoundSourceItem item) {
			return new OptimizationRunner (
				document,
				item,
				windowService,
				firModelFactory,
				drarovoModelFactory,
				objectBoxFactory,
				firOptimizationFactory,
				drarovoOptimizationFactory,
				new SessionFactory (document, spanSource),
				new ListingFactory (),
				spanSource,
				new SoundProcessorFactory ().GetLookup (),
				acceptRule);
		}
	}
}
