/*
 * Creates a new SoundArray controller per call from the caller's metrics, settings buffers,
 * network, value holder and document store, plus the project settings captured at construction.
 */
namespace Licensing
{
	internal class ViewFactory3 : ISceneBuilder
	{
		private readonly IProjectSettings settings;
		public ViewFactory3(IProjectSettings projectSettings)
		{
			settings = projectSettings;
		}

		public IProjectController CreateView(IMetrics metrics, s4sin.SignalBuffer primarySettings, s4sin.SignalBuffer secondarySettings, GlobalNetwork network, IValueHolder3 valueHolder, IDocumentStore documentStore)
		{
			return new SoundArray(metrics, primarySettings, secondarySettings, network, valueHolder, documentStore, settings);
		}
	}
}
