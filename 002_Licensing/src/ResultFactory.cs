/*
 * Exported resolver that pairs each view and source with a new LinearArrayModel, passing along the
 * async runner factory and filter resolver received at construction.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	internal class ResultFactory : IItemResolver2
	{
		private readonly IAsyncRunnerFactory runnerFactory;
		private readonly IFilterResolver filterResolver;
		public ResultFactory(IAsyncRunnerFactory asyncRunnerFactory, IFilterResolver resolver)
		{
			runnerFactory = asyncRunnerFactory;
			filterResolver = resolver;
		}

		public LinearArrayModel ResolveItem(SystemView view, IEditableSoundSource source)
		{
			return new LinearArrayModel(view, source, runnerFactory, filterResolver);
		}
	}
}
