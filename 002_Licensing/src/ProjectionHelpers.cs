/*
 * Gathers the horizontal extent of everything a side projection must show. Source and receiver
 * origins, line segment endpoints and zone segments cut by the projection plane are each projected
 * into the frame and reduced to their X coordinate.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Licensing
{
	internal static class ProjectionHelpers
	{
		public static IEnumerable<double> CollectValues(Paths.PlaneWithCoordinateSystem frame, IObservableSeries<IPanelModel> sources, IObservableSeries<IGroupNode2> zones, IObservableSeries<IExecutableNode> receivers, IObservableSeries<IPresetSource> segments)
		{
			// The chain is lazy, so every enumeration recomputes it; the appended 0.0 keeps the
			// sequence non-empty and always includes the origin.
			return GetSourcePoints (sources)
				.Concat (GetZoneIntersections (frame, zones))
				.Concat (GetReceiverPoints (receivers))
				.Concat (GetSegmentPoints (segments))
				.Select (point => frame.ProjectToPlane (point))
				.Select (projected => projected.X)
				.Concat (Enumerable.Repeat (0.0, 1));
		}

		private static IEnumerable<EventRunner.Point3D> GetReceiverPoints(IObservableSeries<IExecutableNode> receivers)
		{
			return receivers.Items
				.Select (receiver => receiver.Body)
				.Select (body => (EventRunner.Point3D)body.Inverse(EventRunner.Point3D.Zero()));
		}

		private static IEnumerable<EventRunner.Point3D> GetZoneIntersections(Paths.PlaneWithCoordinateSystem frame, IObservableSeries<IGroupNode2> zones)
		{
			// The normal is flipped when needed so the distance is non-negative: normal (0,1,0)
			// with origin (0,-3,0) gives a dot product of -3, so the plane gets normal (0,-1,0)
			// and distance 3.
			bool positive 		= (frame.Origin.Dot (frame.Normal) > 0);
			Paths.Plane line = new Paths.Plane (frame.Normal * ((positive) ? 1.0 : -1.0), Math.Abs (frame.Origin.Dot (frame.Normal)));
			foreach (var sheet in zones.Items) {
				// The plane is transformed by each zone's Body before its child segments are cut,
				// and each hit's Start and End are mapped back through Body.Inverse; segments with
				// no intersection are skipped.
				var cut = Paths.TransformExtensions.ApplyForward (sheet.Body, line);
				foreach (var segment in sheet.Children) {
					var intersections = segment.IntersectWithPlane (cut);
					if (intersections == null)
						continue;
					var intersection_in_sheet = sheet.Body.Inverse (intersections.Start);
					yield return intersection_in_sheet;
					var opposite_point = intersections.End;
					var intersection_on_opposite_sheet = sheet.Body.Inverse (opposite_point);
					yield return intersection_on_opposite_sheet;
				}
			}
		}

		private static IEnumerable<EventRunner.Point3D> GetSegmentPoints(IObservableSeries<IPresetSource> segments)
		{
			// Each segment contributes its two endpoints, both at height zero.
			return segments.Items.SelectMany (segment => new List<EventRunner.Point3D> {
				new EventRunner.Point3D (segment.Primary.X, 	segment.Primary.Y, 		0),
				new EventRunner.Point3D (segment.Secondary.X, 	segment.Secondary.Y,	0)
			});
		}

		private static IEnumerable<EventRunner.Point3D> GetSourcePoints(IObservableSeries<IPanelModel> sources)
		{
			return sources.Items
				.Select (source => source.Layout)
				.Select (layout => (EventRunner.Point3D)layout.Inverse(EventRunner.Point3D.Zero()));
		}
	}
}
