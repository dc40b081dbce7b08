using System;
using System.Threading;

namespace Licensing
{
	/// <summary>
	/// Ties a running optimization to its window: once the run has left its results, the finish step takes them
	/// over and Completed tells the window's owner to close it. Both happen on the thread that made the binder
	/// (the window's), whatever thread the run finishes on.
	/// </summary>
	internal class IirOptimizationViewBinder : IDoneNotifier
	{
		private readonly IFinishStep finishStep;
		private readonly SynchronizationContext context;

		public IirOptimizationViewBinder (s4fgi.IOptimizerView view, s4siso.IOptimizationRun optimization, IFinishStep finishStep) {
			this.finishStep = finishStep;
			context = SynchronizationContext.Current;
			optimization.Finished += OnFinished;
		}

		public event Action Completed;

		private void OnFinished () {
			if (context == null) {
				Complete (null);
			} else {
				context.Post (Complete, null);
			}
		}

		private void Complete (object state) {
			finishStep.Run ();
			Completed?.Invoke ();
		}
	}
}
