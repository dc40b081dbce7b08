/*
 * Defines constraints that adjust a dragged point or measure a distance, angle and direction from
 * segments, and a composite that asks a list of them in order. The static helpers accept a null
 * constraint and then return the point unchanged, 0 or a zero angle; otherwise they copy the
 * arrays into new lists and call the constraint. LineElement uses ApplySnap and MeasureVector
 * while its handles are dragged.
 */
using Licensing;
using Geometry;

namespace Licensing
{
	internal abstract class PointConstraint
	{
		public abstract System.Drawing.PointF Snap(System.Drawing.PointF point, System.Collections.Generic.List<System.Drawing.PointF> points, System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment);

		public abstract double Distance(System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment);

		public abstract double Angle(System.Collections.Generic.List<Persistence2.Segment> segments, bool normalize, Alignment2 alignment);

		public abstract Angle2 Vector(System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment);

		public abstract double Weight();

		public static System.Drawing.PointF ApplySnap(System.Drawing.PointF point, PointConstraint constraint, System.Drawing.PointF[] points, Persistence2.Segment[] segments, Alignment2 alignment)
		{
			if (constraint != null)
			{
				return constraint.Snap(point, new System.Collections.Generic.List<System.Drawing.PointF>(points), new System.Collections.Generic.List<Persistence2.Segment>(segments), alignment);
			}
			return point;
		}

		public static double Evaluate(PointConstraint constraint, Persistence2.Segment[] segments, Alignment2 alignment)
		{
			if (constraint != null)
			{
				return constraint.Distance(new System.Collections.Generic.List<Persistence2.Segment>(segments), alignment);
			}
			return 0.0;
		}

		public static double EvaluateFlagged(PointConstraint constraint, Persistence2.Segment[] segments, bool normalize, Alignment2 alignment)
		{
			if (constraint != null)
			{
				return constraint.Angle(new System.Collections.Generic.List<Persistence2.Segment>(segments), normalize, alignment);
			}
			return 0.0;
		}

		public static Angle2 MeasureVector(PointConstraint constraint, Persistence2.Segment[] segments, Alignment2 alignment)
		{
			if (constraint != null)
			{
				return constraint.Vector(new System.Collections.Generic.List<Persistence2.Segment>(segments), alignment);
			}
			return new Angle2(0.0);
		}
	}
	internal class CompositeConstraint : PointConstraint
	{
		private readonly System.Collections.Generic.List<PointConstraint> constraints;

		public CompositeConstraint()
			: this(new PointConstraint[0])
		{
		}

		public CompositeConstraint(PointConstraint[] items)
		{
			// The array is copied into the list, so later changes to the array do not affect the
			// composite.
			constraints = new System.Collections.Generic.List<PointConstraint>(items);
		}

		public override System.Drawing.PointF Snap(System.Drawing.PointF point, System.Collections.Generic.List<System.Drawing.PointF> points, System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment)
		{
			System.Drawing.PointF result = point;
			// The step part runs before each test, so constraints are asked in order until one
			// returns a point other than the input; if none does, the last result, equal to the
			// input, is returned, and with no constraints the input itself.
			for (int i = 0; result == point && i < constraints.Count; result = constraints[i].Snap(point, points, segments, alignment), i++)
			{
			}
			return result;
		}

		public override double Distance(System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment)
		{
			double result = double.NaN;
			// The first non-NaN distance wins; NaN counts as no answer, and when no constraint
			// gives one the result falls back to 0.
			for (int i = 0; double.IsNaN(result) && i < constraints.Count; result = constraints[i].Distance(segments, alignment), i++)
			{
			}
			if (double.IsNaN(result))
			{
				result = 0.0;
			}
			return result;
		}

		public override double Angle(System.Collections.Generic.List<Persistence2.Segment> segments, bool normalize, Alignment2 alignment)
		{
			double result = double.NaN;
			// Same first-answer rule as Distance, with normalize passed through to each
			// constraint.
			for (int i = 0; double.IsNaN(result) && i < constraints.Count; result = constraints[i].Angle(segments, normalize, alignment), i++)
			{
			}
			if (double.IsNaN(result))
			{
				result = 0.0;
			}
			return result;
		}

		public override Angle2 Vector(System.Collections.Generic.List<Persistence2.Segment> segments, Alignment2 alignment)
		{
			var angle = new Angle2();
			// An empty Angle2 counts as no answer; the first non-empty one is returned, otherwise
			// a zero angle.
			for (int i = 0; angle.IsEmpty && i < constraints.Count; angle = constraints[i].Vector(segments, alignment), i++)
			{
			}
			if (angle.IsEmpty)
			{
				angle = new Angle2(0.0);
			}
			return angle;
		}

		public override double Weight()
		{
			// Only the first constraint's weight is reported; an empty list weighs 0.
			if (constraints != null && constraints.Count > 0)
			{
				return constraints[0].Weight();
			}
			return 0.0;
		}
	}
}
