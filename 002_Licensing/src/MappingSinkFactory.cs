/*
 * An exported factory that gives each new AreaPointsMapper the injected resolution source,
 * together with the projection and model passed to it.
 */
using S4.Core.Data.Objects;

namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class MappingSinkFactory : IEventBinder
	{
		public MappingSinkFactory(INamedSource mappingResolutionSettings)
		{
			this.mappingResolutionSettings = mappingResolutionSettings;
		}

		public IMappingSink CreateMappingSink(IStreamMapper projection, IDataModel mappingPoints)
		{
			return new AreaPointsMapper(projection, this.mappingResolutionSettings, mappingPoints);
		}

		private readonly INamedSource mappingResolutionSettings;
	}
}
