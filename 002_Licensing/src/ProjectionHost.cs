/*
 * Mirrors whatever projection source it is given: Position copies the source's bounds, and Changed
 * re-raises the source's Changed. It starts on a PlotModel and switches through SetSource, which
 * unsubscribes from the old source, subscribes to the new one, then refreshes, so one source at a
 * time drives it.
 */
using System;

namespace Licensing
{
	/// <summary>
	/// A projection that does projects to maximum cover only, but automatically updates when projection-source changes.
	/// </summary>
	internal class ProjectionHost : IPartScope, IScope2, IDisposable
	{
		private IScope2 source = new PlotModel();
		private Action changed;

		// Fields
		private readonly Paths.ViewBounds position = new Paths.ViewBounds (default(EventRunner.Point2D), default(EventRunner.Point2D));

		// Constructor
		public ProjectionHost()
		{
			// Hooking the initial PlotModel here keeps Subscribe and Unsubscribe paired from the
			// start.
			Subscribe ();
			Refresh ();
		}

		// Methods

		public void SetSource(IScope2 projectionSource)
		{
			if (projectionSource == null)
				throw new ArgumentNullException("Projection source must not be null.");
			if (ReferenceEquals(this, projectionSource))
				throw new ArgumentException("Projection source must not be the object itself.");
			// Without this, the previous source would keep overwriting position after the switch.
			Unsubscribe ();
			source = projectionSource;
			Subscribe ();
			Refresh ();
		}

		public event Action Changed
		{
			add
			{
				// Retries Combine until CompareExchange confirms no other thread replaced the
				// delegate in the meantime, so concurrent subscriptions are not lost.
				Action action 	= changed;
				Action x 		= null;
				do
				{
					x = action;
					Action y 	= ((Action)global::System.Delegate.Combine(x, value));
					action 		= System.Threading.Interlocked.CompareExchange(ref changed, y, x);
				} while(action != x);
			}
			remove
			{
				Action action 	= changed;
				Action x 		= null;
				do
				{
					x = action;
					Action y 	= ((Action)global::System.Delegate.Remove(x, value));
					action 		= System.Threading.Interlocked.CompareExchange(ref changed, y, x);
				} while(action != x);
			}
		}

		public Paths.PlaneWithCoordinateSystem LineGeometry
		{
			get
			{
				return source.LineGeometry;
			}
		}

		public Paths.AnchorFrame Position
		{
			get
			{
				return position;
			}
		}

		public void Dispose()
		{
			Unsubscribe ();
		}

		// More methods
		private void Unsubscribe()
		{
			source.Position.Changed 	-= OnSourcePositionChanged;
			source.Changed 		-= RaiseChanged;
		}

		private void Subscribe()
		{
			source.Position.Changed 	+= OnSourcePositionChanged;
			source.Changed 		+= RaiseChanged;
		}

		private void OnSourcePositionChanged()
		{
			UpdatePosition ();
		}

		private void RaiseChanged()
		{
			// Reading into a local first means a concurrent removal cannot null the delegate
			// between the check and the call.
			Action a = changed;
			if(null != a) a();
		}

		private void Refresh()
		{
			UpdatePosition ();
			RaiseChanged ();
		}

		private void UpdatePosition()
		{
			// position is one long-lived instance updated in place, so anyone holding Position
			// sees the change.
			position.Set(source.Position.Min, source.Position.Max);
		}
	}
}
