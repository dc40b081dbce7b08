/*
 * Adapts a projection to the positionable interface: Location and Project read the source's
 * current line geometry on each call, and the source's Changed event is re-raised as Moved.
 */
using System;
using System.Collections.Generic;
namespace Licensing
{
	internal class ProjectionRedrawNotifier : IPositionable
	{
		private IScope2 source;
		private Action moved;

		public ProjectionRedrawNotifier(IScope2 projection)
		{
			if (null == projection)
				throw new ArgumentNullException ();
			source = projection;
			source.Changed += OnSourceChanged;
		}

		public Paths.PlaneWithCoordinateSystem Location {
			get {
				return source.LineGeometry;
			}
		}

		public event Action Moved
		{
			add
			{
				// Uses the same compare-and-swap retry loop as ProjectionHost's Changed event, so
				// concurrent subscriptions are not lost.
				Action action = moved;
				Action x 	= null;
				do
				{
					x = action;
					Action y 	= ((Action)global::System.Delegate.Combine(x, value));
					action 		= System.Threading.Interlocked.CompareExchange(ref moved, y, x);
				} while(action != x);
			}
			remove
			{
				Action action = moved;
				Action x 	= null;
				do
				{
					x = action;
					Action y		= ((Action)global::System.Delegate.Remove(x, value));
					action 		= System.Threading.Interlocked.CompareExchange(ref moved, y, x);
				} while(action != x);
			}
		}

		private void OnSourceChanged() {
			var z = moved;
			if (null != z) {
				z ();
			}
		}

		public EventRunner.Point2D Project(EventRunner.Point3D point)
		{
			// The geometry is fetched on every call, so projected points follow frame changes
			// without caching.
			return source.LineGeometry.ProjectToPlane(point);
		}
	}
}
