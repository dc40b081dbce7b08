/*
 * An exported factory that pairs each given source with the plane injected at construction,
 * returning a new SourceProjection per call.
 */
using Geometry;

namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class PlaneProjectionFactory : IPartBuilder
	{
		public PlaneProjectionFactory(IPositionable projectionPlane)
		{
			this.projectionPlane = projectionPlane;
		}

		public IProjectionModel CreateProjectionModel(PositionOrientation2 source)
		{
			return new SourceProjection(source, this.projectionPlane);
		}

		private readonly IPositionable projectionPlane;
	}
}
