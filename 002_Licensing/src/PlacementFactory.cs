/*
 * Creates a new mutable placement from a unit point and a scalar X on each call.
 */
using System.ComponentModel.Composition;
using S4.Core;
namespace Licensing
{
	[Export]
	internal class PlacementFactory : IPointFactory
	{
		public IPoint Create( Point2D unit, double x )
		{
			return new SourcePlacement( unit, x );
		}
	}
}
