/*
 * Finds where an item's child curve segments cross a plane and joins the crossings into connected
 * point paths, caching the result. The plane comes from the position's plane definition
 * transformed forward through the source. Each crossing's endpoints are mapped back with the
 * source's Inverse, projected onto the position's plane and ordered by X. Moving the position, a
 * change in the source, or the item reaching the Closed state drops the cache and raises
 * Invalidated. Dispose removes those three subscriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;

#pragma warning disable 1591

namespace Licensing
{
	internal class ClusterProjection : IHistoryHandle, IDisposable
	{
		private readonly IEditableItem item;
		private readonly IPositionable position;
		private readonly Paths.IScene source;
		/// <summary>
		/// Null means stale; the next GetClusters call rebuilds it.
		/// </summary>
		private List<PointPath> clusters;

		public event Action Invalidated;

		public ClusterProjection(IEditableItem editableItem, IPositionable positionable, Paths.IScene dataSource)
		{
			item = editableItem;
			position = positionable;
			position.Moved += ClearCache;
			source = dataSource;
			((Paths.IScene)source).Changed += ClearCache;
			item.StateChanged += OnStateChanged;
		}

		private void ClearCache()
		{
			clusters = null;
			EventRunner.EventRaiser.Raise(Invalidated);
		}

		private void OnStateChanged(ItemState2 state)
		{
			if(state == ItemState2.Closed)
			{
				ClearCache();
			}
		}

		/// <summary>
		/// The Moved, data source and item state handlers are removed here, so no subscription
		/// keeps this instance alive.
		/// </summary>
		public void Dispose()
		{
			position.Moved -= ClearCache;
			((Paths.IScene)source).Changed -= ClearCache;
			item.StateChanged -= OnStateChanged;
		}

		public IEnumerable<PointPath> GetClusters()
		{
			if(clusters != null)
			{
				return clusters;
			}

			ICollection<Paths.CurveSegment> segments = item.Children;
			Paths.Plane cursor = Paths.TransformExtensions.ApplyForward
			(source, position.Location.PlaneDefinition);
			Paths.IScene sourceEvents = source;
			// Swapping the projected endpoints so that each interval runs toward increasing X lets
			// the chaining below compare a span's Start with the previous End.
			List<Paths.Interval> intervals = (from segment in segments
				let body = segment.IntersectWithPlane(cursor)
				where body != null
				let startPoint = sourceEvents.Inverse(body.Start)
				let endPoint = sourceEvents.Inverse(body.End)
				let start = position.Location.ProjectToPlane(startPoint)
				let end = position.Location.ProjectToPlane(endPoint)
				let lower = start.X < end.X ? start : end
				let upper = start.X < end.X ? end : start
				let interval = new Paths.Interval(lower, upper)
				orderby interval.Start.X
				select interval).ToList();

			// An empty result is not cached, so every call recomputes until some segment crosses
			// the plane.
			if(intervals.Count == 0)
			{
				return new List<PointPath>();
			}

			List<PointPath> result = new List<PointPath>();
			PointPath path = new PointPath();
			intervals.Sort((first, second) => first.Start.X.CompareTo(second.Start.X));
			// Seeding the path with the first Start means the first span always joins the path.
			path.AddPoint(intervals[0].Start);
			foreach(Paths.Interval span in intervals)
			{
				// Spans whose start lies within 1e-6 of the path's last point extend it; otherwise
				// a new path begins. Example: (0..1), (1..2), (3..4) give two paths: 0,1,2 and
				// 3,4.
				if((span.Start - path.LastPoint).Length < 0.000001)
				{
					path.AddPoint(span.End);
				}
				else
				{
					result.Add(path);
					path = new PointPath();
					path.AddPoint(span.Start);
					path.AddPoint(span.End);
				}
			}

			// The path still open when the loop ends is added here.
			result.Add(path);
			clusters = result;
			return clusters;
		}
		
	}

}
