/*
 * Keeps the shared plane, resolution settings and profile factory, and passes them to a new
 * AreaLines for each area. It checks nothing itself; the AreaLines constructor throws on any null,
 * then builds its lines at once and subscribes to the area's profile.
 */
namespace Licensing
{
	internal class AreaLinesFactory : IStatusFactory
	{
		private readonly IPositionable projectionPlane;

		private readonly IMeasurementSource mappingResolutionSettings;

		private readonly IHistoryFactory audienceAreaProfileFactory;

		public AreaLinesFactory(IPositionable projectionPlane, IMeasurementSource mappingResolutionSettings, IHistoryFactory audienceAreaProfileFactory)
		{
			this.projectionPlane = projectionPlane;
			this.mappingResolutionSettings = mappingResolutionSettings;
			this.audienceAreaProfileFactory = audienceAreaProfileFactory;
		}

		public IStatusSource2 CreateLines(IEditableItem audienceArea)
		{
			return new AreaLines(audienceArea, this.audienceAreaProfileFactory, this.projectionPlane, this.mappingResolutionSettings);
		}
	}
}
