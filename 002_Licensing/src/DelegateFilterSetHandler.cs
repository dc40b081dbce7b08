using System;

namespace Licensing
{
	/// <summary>
	/// A finish step that runs the action it is given (the optimization runner's import of the results).
	/// </summary>
	internal class DelegateFilterSetHandler : IFinishStep
	{
		private readonly Action action;

		public DelegateFilterSetHandler (Action action) {
			this.action = action;
		}

		public void Run () {
			action ();
		}
	}
}
