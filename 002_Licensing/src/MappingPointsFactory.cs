/*
 * An exported factory that returns a new, empty MappingPoints on each call.
 */
namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class MappingPointsFactory : IModelFactory
	{
		public IDataModel CreateMappingPoints()
		{
			return new MappingPoints();
		}
	}
}
