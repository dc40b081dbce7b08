/*
 * Builds samples along each cluster path of one area's profile, at X positions spaced by the
 * highest level interval, and places them in world space on the projection plane, raised by the
 * area's Length. Update rebuilds the whole list and raises Changed. It runs once in the
 * constructor and again on every Invalidated event from the profile. Flags cycle per path, so
 * every third sample also gets OptionD and every ninth also gets OptionC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing
{
	internal class AreaLines : IStatusSource2
	{
		private readonly IEditableItem audienceArea;

		private readonly IHistoryHandle profile;

		private readonly IPositionable projectionPlane;

		private readonly IMeasurementSource mappingResolutionSettings;

		private List<Sample> lines = new List<Sample>();

		public event System.Action Changed;

		public AreaLines(IEditableItem audienceArea, IHistoryFactory audienceAreaProfileFactory, IPositionable projectionPlane, IMeasurementSource mappingResolutionSettings)
		{
			AreaLines.Validate(audienceArea, audienceAreaProfileFactory, projectionPlane, mappingResolutionSettings);
			this.audienceArea = audienceArea;
			this.profile = audienceAreaProfileFactory.CreateHandle(audienceArea);
			this.projectionPlane = projectionPlane;
			this.mappingResolutionSettings = mappingResolutionSettings;
			// The lines are built once before subscribing, so Lines is already filled when
			// construction ends.
			this.Update();
			this.profile.Invalidated += this.Update;
		}

		public IEnumerable<Sample> Lines
		{
			get
			{
				return this.lines;
			}
		}

		private void Update()
		{
			// Lines hands out this same list, so a caller that kept it sees it cleared and
			// refilled here.
			this.lines.Clear();
			foreach (PointPath path in this.profile.GetClusters())
			{
				this.AddLine(path);
			}
			EventRaiser.Raise(this.Changed);
		}

		private void AddLine(PointPath path)
		{
			// A new enumerator for each path restarts the flag cycle, so the first sample of every
			// path gets all three flags.
			IEnumerator<ViewFlags2> flags = AreaLines.GetGridFlags().GetEnumerator();
			List<Point2D> points = path.Points.ToList<Point2D>();
			points.Sort((Point2D first, Point2D second) => first.X.CompareTo(second.X));
			// With fewer than two points there is no segment to interpolate, so the path adds no
			// samples.
			if (points.Count < 2)
			{
				return;
			}
			int index = 0;
			double interval = this.mappingResolutionSettings.HighestLevelInterval;
			Point2D start = points[0];
			// Example with sorted X values 0, 2 and 5 and an interval of 2. x=0 and x=2 lie on the
			// first segment and are interpolated. x=4 passes 2, moves on to segment 2..5 and is
			// interpolated. x=6 passes 5, index reaches the last point, and that point is added at
			// X=5 before returning. The loop ends only through that return, so it relies on a
			// positive interval.
			foreach (double x in AreaLines.GetLevels(start.X, interval))
			{
				flags.MoveNext();
				while (AreaLines.IsBeyondSegment(x, points, index))
				{
					index++;
					if (AreaLines.IsLastSegment(index, points))
					{
						Point2D last = points[index];
						this.AddSample(last, flags.Current, path);
						return;
					}
				}
				Point2D segmentStart = points[index];
				Point2D point = AreaLines.Interpolate(points[index + 1], segmentStart, x);
				this.AddSample(point, flags.Current, path);
			}
		}

		private static IEnumerable<double> GetLevels(double start, double step)
		{
			for (double value = start; ; value += step)
			{
				yield return value;
			}
		}

		private static bool IsBeyondSegment(double x, IList<Point2D> points, int index)
		{
			return x > points[index + 1].X;
		}

		private static bool IsLastSegment(int index, IList<Point2D> points)
		{
			// True once index is the final point's index, so no segment starts there; for three
			// points that is index 2.
			return index + 2 > points.Count;
		}

		private static Point2D Interpolate(Point2D end, Point2D start, double x)
		{
			// Two points with equal X have no slope, so the start point's Y is used.
			if (end.X == start.X)
			{
				return new Point2D(x, start.Y);
			}
			double slope = (end.Y - start.Y) / (end.X - start.X);
			return new Point2D(x, start.Y + (x - start.X) * slope);
		}

		/// <summary>
		/// Example: i=0 gives OptionE|OptionD|OptionC, i=1 and i=2 give OptionE, i=3 gives
		/// OptionE|OptionD, and i=9 gives all three again.
		/// </summary>
		private static IEnumerable<ViewFlags2> GetGridFlags()
		{
			for (int i = 0; ; i++)
			{
				ViewFlags2 flags = ViewFlags2.OptionE;
				if (i % 3 == 0)
				{
					flags = AreaLines.Combine(flags, ViewFlags2.OptionD);
				}
				if (i % 9 == 0)
				{
					flags = AreaLines.Combine(flags, ViewFlags2.OptionC);
				}
				yield return flags;
			}
		}

		private static ViewFlags2 Combine(ViewFlags2 flags, ViewFlags2 added)
		{
			flags |= added;
			return flags;
		}

		private void AddSample(Point2D point, ViewFlags2 flags, object tag)
		{
			Point3D position = this.projectionPlane.Location.ToWorldPoint(point);
			// The point on the plane is lifted along Z by the area's Length, and the path is kept
			// as the sample's tag.
			position += new Point3D(0.0, 0.0, this.audienceArea.Length);
			Sample sample = new Sample(new Paths.Point3D(position.X, position.Y, position.Z), flags, tag);
			this.lines.Add(sample);
		}

		private static void Validate(IEditableItem audienceArea, IHistoryFactory audienceAreaProfileFactory, IPositionable projectionPlane, IMeasurementSource mappingResolutionSettings)
		{
			if (audienceArea == null)
			{
				throw new System.ArgumentNullException("audienceArea");
			}
			if (audienceAreaProfileFactory == null)
			{
				throw new System.ArgumentNullException("audienceAreaProfileFactory");
			}
			if (projectionPlane == null)
			{
				throw new System.ArgumentNullException("projectionPlane");
			}
			if (mappingResolutionSettings == null)
			{
				throw new System.ArgumentNullException("mappingResolutionSettings");
			}
		}
	}
}
