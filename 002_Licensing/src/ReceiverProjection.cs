/*
 * Side-view projection anchored on one receiver. A ProjectionFrame built from the receiver's Body
 * and Footer with the upward vector (0,0,1) supplies the line geometry and the Changed event.
 * Position is the 2D rectangle that must stay visible; it is recomputed whenever the global max
 * height scales or any of the four observed collections changes, and it is kept in one ViewBounds
 * instance updated in place.
 */
using System;
using System.Linq;
namespace Licensing
{
	internal class ReceiverProjection : IScope2, IDisposable
	{
		private readonly IExecutableNode receiver;
		private readonly IScalable maxHeight;
		private readonly IObservableSeries<IGroupNode2> zones;
		private readonly IObservableSeries<IExecutableNode> receivers;
		private readonly IObservableSeries<IPresetSource> segments;
		private readonly IObservableSeries<IPanelModel> sources;
		
		// Private instance readonly
		private readonly ItemChangeTracker<IGroupNode2> zoneTracker;
		private readonly ItemChangeTracker<IExecutableNode> receiverTracker;
		private readonly ItemChangeTracker<IPresetSource> segmentTracker;
		private readonly ItemChangeTracker<IPanelModel> sourceTracker;
		private readonly ProjectionFrame frame;
		// Private instance readonly fields
		private readonly Paths.ViewBounds position = new Paths.ViewBounds (default(EventRunner.Point2D), default(EventRunner.Point2D));

		// Constructor
		public ReceiverProjection(IExecutableNode receiverNode, IScalable globalMaxHeight, IObservableSeries<IPanelModel> soundSources, IObservableSeries<IGroupNode2> audienceZones, IObservableSeries<IExecutableNode> receiverCollection, IObservableSeries<IPresetSource> segmentCollection)
		{
			receiver = receiverNode;
			maxHeight = globalMaxHeight;
			zones = audienceZones;
			receivers = receiverCollection;
			segments = segmentCollection;
			sources = soundSources;

			// Trackers wrap each collection so item changes arrive as a single Changed event;
			// Dispose disposes them.
			zoneTracker = zones.ToAdapter ();
			receiverTracker = receivers.ToAdapter ();
			segmentTracker = segments.ToAdapter ();
			sourceTracker = sources.ToAdapter ();
			Subscribe ();
			frame = new ProjectionFrame (receiver.Body, receiver.Footer, new EventRunner.Point3D (0, 0, 1));
			UpdatePosition ();
		}

		// Public instance properties
		public Paths.PlaneWithCoordinateSystem LineGeometry 
		{
			get {
				return frame.Frame;
			}
		}

		public Paths.AnchorFrame Position 
		{
			get {
				return position;
			}
		}

		/// <summary>
		/// Subscribers attach directly to the frame, so Changed fires when the frame changes, not
		/// when Position is recomputed.
		/// </summary>
		public event Action Changed {
			add {
				frame.FrameChanged += value;
			}
			remove {
				frame.FrameChanged -= value;
			}
		}

		// Public instanse methods
		public void Dispose()
		{
			frame.Dispose();
			Unsubscribe ();
		}
		
		// Private instance methods
		private void Subscribe()
		{
			maxHeight.Scaled += UpdatePosition;
			sourceTracker.Changed += UpdatePosition;
			zoneTracker.Changed += UpdatePosition;
			segmentTracker.Changed += UpdatePosition;
			receiverTracker.Changed += UpdatePosition;
		}

		private void Unsubscribe()
		{
			maxHeight.Scaled -= UpdatePosition;
			sourceTracker.Dispose();
			zoneTracker.Dispose();
			segmentTracker.Dispose();
			receiverTracker.Dispose();
		}

		private void UpdatePosition()
		{
			// Starts from a single point, assumed to be the origin, and each Update call then grows
			// the area to include the point it is given.
			var area = new Paths.ViewBounds (Enumerable.Repeat (EventRunner.Point2D.Zero(), 1));

			//	Artificial - patch mediabox in.
			area.Update (new EventRunner.Point2D (0, maxHeight.Factor));

			// Max and Min each enumerate the lazy sequence, so the collections are walked twice;
			// the 0.0 appended by CollectValues keeps both calls from throwing on empty
			// collections.
			var values 	= ProjectionHelpers.CollectValues (frame.Frame, sources, zones, receivers, segments);
			area.Update (new EventRunner.Point2D (values.Max(), 0));
			area.Update (new EventRunner.Point2D (values.Min(), 0));

			//if zone is small (less than 1 meter across) set the zone size to 1 meter.
			if ((area.Min - area.Max).Length < 1) {
                // Example: all values 0 and a max height of 0.5 give (0,0)-(0,0.5), whose diagonal
                // of 0.5 is below 1, so these points grow the area to (0,0)-(1,1).
                area.Update (new EventRunner.Point2D(1,1));
                area.Update (new EventRunner.Point2D(0, 0));
            }
            position.Set(area.Min, area.Max);
		}
	}
}
