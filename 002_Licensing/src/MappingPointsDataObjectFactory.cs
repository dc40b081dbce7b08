/*
 * Builds a MappingPointsDataObject for the given level line points, handing each one the factory's
 * GUI framework.
 */
using s4fgi;

namespace Licensing
{
	internal class MappingPointsDataObjectFactory : IConfigBuilder
	{
		private readonly GuiFramework guiFramework;

		public MappingPointsDataObjectFactory(GuiFramework guiFramework)
		{
			this.guiFramework = guiFramework;
		}

		public IDataModel Build(IStatusReporter levelLinePointsDataObject)
		{
			return new MappingPointsDataObject(levelLinePointsDataObject, guiFramework); 
		}
	}
}
