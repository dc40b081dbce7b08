/*
 * A stateless exported factory that builds a new PlaneProjectedSystem from the plane, source and
 * position passed on each call.
 */
using Geometry;
using S4.Core;
using Point3D = S4.Core.Point3D;

namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class ProjectionFactory : IPartFactory
	{
		public IProjectionModel CreateProjection(IPositionable projectionPlane, PositionOrientation2 source, Point3D position)
		{
			return new PlaneProjectedSystem(projectionPlane, source, position);
		}
	}
}
