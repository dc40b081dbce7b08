/*
 * Models a pie-slice zone: an origin point, a radius (named Depth in the exported table), an
 * Orientation for the slice's centre line and a SweepAngle split evenly on both sides of it. All
 * edge, tip and probe points are computed on each read from OriginX/OriginY, Radius, Orientation
 * and SweepAngle, so the setters for those points only translate the origin and never reshape the
 * slice. Four drag handles (move, sweep start, sweep end, radius) feed ApplyHandleDrag, which
 * records the shape's starting values once per drag in NaN or undefined sentinels. CompleteDrag
 * replays the last position, closes the pending change on the Context and resets those sentinels.
 * The shape is also turned into 3D triangle paths, a GDI+ pie outline, clip segments and property
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus.Model;
using Persistence2;
using S4.Core;
using Geometry;

namespace Shapes
{
	internal partial class ArcZone : ShapeBase
	{
		/// <summary>
		/// The field behind this property is written once in the constructor.
		/// </summary>
		internal DragHandle RadiusHandle
		{
			get
			{
				return this.radiusHandle;
			}
		}

		/// <summary>
		/// Sets every drag-start value to its NaN or undefined sentinel so the first
		/// ApplyHandleDrag call records the real starting geometry. ResetDefaults runs before the
		/// handles are built. Each of the four handles sends both DragMoved and DragFinished to
		/// this class.
		/// </summary>
		public ArcZone() : base()
		{
			this.DragOriginX = double.NaN;
			this.DragOriginY = double.NaN;
			this.DragStartSweepAngle = new Angle(true);
			this.DragStartOrientation = new Angle();
			this.DragStartRadius = double.NaN;
			this.ResetDefaults();
			this.MoveHandle = new DragHandle(0.0, 0.0, HandleKind.Move, this, false);
			this.MoveHandle.DragFinished += this.CompleteDrag;
			this.MoveHandle.DragMoved += this.ApplyHandleDrag;
			this.SweepEndHandle = new DragHandle(0.0, 0.0, HandleKind.Resize, this, false);
			this.SweepEndHandle.DragFinished += this.CompleteDrag;
			this.SweepEndHandle.DragMoved += this.ApplyHandleDrag;
			this.radiusHandle = new DragHandle(HandleKind.Resize, this, false);
			this.radiusHandle.DragFinished += this.CompleteDrag;
			this.radiusHandle.DragMoved += this.ApplyHandleDrag;
			this.SweepStartHandle = new DragHandle(HandleKind.Resize, this, false);
			this.SweepStartHandle.DragFinished += this.CompleteDrag;
			this.SweepStartHandle.DragMoved += this.ApplyHandleDrag;
		}

		/// <summary>
		/// The order matters: the CenterX and CenterY setters work back to the origin using Radius
		/// and Orientation, so both must already be set. With orientation 0 and depth 50, x = 25
		/// gives OriginX = 0.
		/// </summary>
		public ArcZone(double x, double y, double depth, Angle orientation, Angle sweepAngle) : this()
		{
			this.Orientation = orientation;
			this.SweepAngle = sweepAngle;
			this.Radius = depth;
			this.CenterX = x;
			this.CenterY = y;
			this.CreateHandles();
		}

		public override double Radius
		{
			get
			{
				return base.Radius;
			}
			set
			{
				// Every write goes through this clamp, so a radius below 0.5, including zero or a
				// negative value, is stored as 0.5.
				base.Radius = Math.Max(0.5, value);
			}
		}

		public virtual Angle SweepAngle
		{
			get
			{
				// Clamps to maxSweepAngle on each read as well as on write, so a stored angle
				// above that limit is cut back to it the next time it is read.
				if (this.sweepAngle.Degrees > this.maxSweepAngle)
				{
					this.sweepAngle.Degrees = this.maxSweepAngle;
				}
				return this.sweepAngle;
			}
			set
			{
				value.Unsigned = true;
				// Stores a new Angle clamped to between 5 degrees and maxSweepAngle; for example 2
				// becomes 5. The incoming Angle is also marked Unsigned before its Degrees are
				// read.
				this.sweepAngle = new Angle(Math.Max(Math.Min(this.maxSweepAngle, value.Degrees), 5.0));
				this.sweepAngle.Unsigned = true;
			}
		}

		protected override double CenterX
		{
			get
			{
				// The centre is taken halfway along the radius in the Orientation direction. With
				// OriginX 0, Radius 50 and Orientation 0, CenterX is 25.
				return this.OriginX + this.Radius / 2.0 * this.Orientation.Cos;
			}
			set
			{
				this.OriginX = value - this.Radius / 2.0 * this.Orientation.Cos;
			}
		}

		protected override double CenterY
		{
			get
			{
				return this.OriginY + this.Radius / 2.0 * this.Orientation.Sin;
			}
			set
			{
				this.OriginY = value - this.Radius / 2.0 * this.Orientation.Sin;
			}
		}

		public virtual double SweepStartX
		{
			get
			{
				// The start edge lies half the sweep before Orientation. With Orientation 0 and
				// sweep 60, it points along -30 degrees.
				return this.OriginX + this.Radius * Math.Cos(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
			}
			set
			{
				// Moves the whole slice by the difference instead of changing its shape, so after
				// the write SweepStartX equals value. The other point setters below do the same.
				double delta = value - this.SweepStartX;
				this.OriginX += delta;
			}
		}

		public virtual double SweepStartY
		{
			get
			{
				return this.OriginY + this.Radius * Math.Sin(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
			}
			set
			{
				double delta = value - this.SweepStartY;
				this.OriginY += delta;
			}
		}

		public virtual double SweepEndX
		{
			get
			{
				return this.OriginX + this.Radius * Math.Cos(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
			}
			set
			{
				double delta = value - this.SweepEndX;
				this.OriginX += delta;
			}
		}

		public virtual double SweepEndY
		{
			get
			{
				return this.OriginY + this.Radius * Math.Sin(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
			}
			set
			{
				double delta = value - this.SweepEndY;
				this.OriginY += delta;
			}
		}

		public virtual double RadiusX
		{
			get
			{
				// The tip of the centre line is one full radius from the origin along Orientation.
				// RadiusTipX and RadiusTipY compute the same point.
				return this.OriginX + this.Radius * this.Orientation.Cos;
			}
			set
			{
				double delta = value - this.RadiusX;
				this.OriginX += delta;
			}
		}

		public virtual double RadiusY
		{
			get
			{
				return this.OriginY + this.Radius * this.Orientation.Sin;
			}
			set
			{
				double delta = value - this.RadiusY;
				this.OriginY += delta;
			}
		}

		public PointF SweepStartPoint
		{
			get
			{
				return new PointF((float)this.SweepStartX, (float)this.SweepStartY);
			}
			set
			{
				this.SweepStartX = (double)value.X;
				this.SweepStartY = (double)value.Y;
			}
		}

		public PointF SweepEndPoint
		{
			get
			{
				return new PointF((float)this.SweepEndX, (float)this.SweepEndY);
			}
			set
			{
				this.SweepEndX = (double)value.X;
				this.SweepEndY = (double)value.Y;
			}
		}

		public PointF RadiusPoint
		{
			get
			{
				return new PointF((float)this.RadiusX, (float)this.RadiusY);
			}
			set
			{
				this.RadiusX = (double)value.X;
				this.RadiusY = (double)value.Y;
			}
		}

		public override double AnchorX
		{
			get
			{
				// AnchorX, HandleX and PositionX, together with their Y forms, all read and write
				// the origin directly.
				return this.OriginX;
			}
			set
			{
				this.OriginX = value;
			}
		}

		public override double AnchorY
		{
			get
			{
				return this.OriginY;
			}
			set
			{
				this.OriginY = value;
			}
		}

		public override double HandleX
		{
			get
			{
				return this.OriginX;
			}
			set
			{
				this.OriginX = value;
			}
		}

		public override double HandleY
		{
			get
			{
				return this.OriginY;
			}
			set
			{
				this.OriginY = value;
			}
		}

		public override double PositionX
		{
			get
			{
				return this.OriginX;
			}
			set
			{
				this.OriginX = value;
			}
		}

		public override double PositionY
		{
			get
			{
				return this.OriginY;
			}
			set
			{
				this.OriginY = value;
			}
		}

		public override double StartPointX
		{
			get
			{
				return this.SweepStartX;
			}
			set
			{
				this.SweepStartX = value;
			}
		}

		public override double StartPointY
		{
			get
			{
				return this.SweepStartY;
			}
			set
			{
				this.SweepStartY = value;
			}
		}

		public override double EndPointX
		{
			get
			{
				return this.SweepEndX;
			}
			set
			{
				this.SweepEndX = value;
			}
		}

		public override double EndPointY
		{
			get
			{
				return this.SweepEndY;
			}
			set
			{
				this.SweepEndY = value;
			}
		}

		public override double RadiusTipX
		{
			get
			{
				return this.OriginX + this.Radius * this.Orientation.Cos;
			}
			protected set
			{
				double delta = value - this.RadiusTipX;
				this.OriginX += delta;
			}
		}

		public override double RadiusTipY
		{
			get
			{
				return this.OriginY + this.Radius * this.Orientation.Sin;
			}
			protected set
			{
				double delta = value - this.RadiusTipY;
				this.OriginY += delta;
			}
		}

		public virtual LineSegment SweepStartLink
		{
			get
			{
				// The three links join the origin to each edge point. HandleLinks returns them,
				// and the snapping calls in InitializeFromPoints and ApplyHandleDrag receive them.
				return new LineSegment(this.OriginPoint, this.SweepStartPoint);
			}
		}

		public virtual LineSegment SweepEndLink
		{
			get
			{
				return new LineSegment(this.OriginPoint, this.SweepEndPoint);
			}
		}

		public virtual LineSegment RadiusLink
		{
			get
			{
				return new LineSegment(this.OriginPoint, this.RadiusPoint);
			}
		}

		public virtual PointF[] ControlPoints
		{
			get
			{
				// Used as the reference points when the move handle's origin is snapped.
				return new PointF[]
				{
					this.OriginPoint,
					this.SweepStartPoint,
					this.SweepEndPoint
				};
			}
		}

		protected override LineSegment[] HandleLinks
		{
			get
			{
				return new LineSegment[]
				{
					this.SweepStartLink,
					this.SweepEndLink,
					this.RadiusLink
				};
			}
		}

		public virtual double StartOffset
		{
			get
			{
				// Here this always returns 0 and discards writes. BuildSegments and the radius
				// drag read it through this virtual property.
				return 0.0;
			}
			set
			{
			}
		}

		protected double DragOriginX
		{
			get
			{
				return this.dragOriginX;
			}
			set
			{
				this.dragOriginX = value;
			}
		}

		protected double DragOriginY
		{
			get
			{
				return this.dragOriginY;
			}
			set
			{
				this.dragOriginY = value;
			}
		}

		protected Angle DragStartSweepAngle
		{
			get
			{
				return this.dragStartSweepAngle;
			}
			set
			{
				this.dragStartSweepAngle = value;
			}
		}

		protected Angle DragStartOrientation
		{
			get
			{
				return this.dragStartOrientation;
			}
			set
			{
				this.dragStartOrientation = value;
			}
		}

		protected double DragStartRadius
		{
			get
			{
				return this.dragStartRadius;
			}
			set
			{
				this.dragStartRadius = value;
			}
		}

		internal DragHandle SweepEndHandle
		{
			get
			{
				return this.sweepEndHandle;
			}
			private set
			{
				this.sweepEndHandle = value;
			}
		}

		internal DragHandle SweepStartHandle
		{
			get
			{
				return this.sweepStartHandle;
			}
			private set
			{
				this.sweepStartHandle = value;
			}
		}

		/// <summary>
		/// Builds 3D triangles for the swept surface. A two-point profile (inner and outer distance
		/// with their heights, both shifted by StartOffset) is swept across the angle in steps of
		/// at most 0.9 degrees (pi/200 radians). For example, a 90-degree sweep gives 100 steps of
		/// 0.9 degrees.
		/// </summary>
		public override ICollection<Path> BuildSegments(AnchorPoint direction)
		{
			List<Point2D> profile = new List<Point2D>();
			double offset = this.StartOffset;
			profile.Add(new Point2D(offset + direction.InnerDistance, direction.InnerHeight));
			profile.Add(new Point2D(offset + direction.OuterDistance, direction.OuterHeight));
			double sweep = this.SweepAngle.Radians;
			int segmentCount = (int)Math.Ceiling(sweep / 0.015707963267948967);
			double step = sweep / (double)segmentCount;
			List<Path> paths = new List<Path>(segmentCount);
			int i = 0;
			while (i < segmentCount)
			{
				List<double> angles = new List<double>
				{
					-sweep / 2.0 + (double)i * step,
					-sweep / 2.0 + (double)(i + 1) * step
				};
				// For each step this yields four points in the order inner at theta0, inner at
				// theta1, outer at theta0, outer at theta1. x is shifted back by offset, and the
				// profile height becomes z.
				IEnumerable<Point3D> source = from p in profile
					from theta in angles
					let cos = p[0] * Math.Cos(theta) - offset
					let sin = p[0] * Math.Sin(theta)
					select new Point3D(cos, sin, p[1]);
				// Skip(1).Take(3) gives inner1, outer0, outer1, and Take(3) gives inner0, inner1,
				// outer0, so the two triangles together cover the step's quad.
				paths.Add(new Path(source.Skip(1).Take(3)));
				// The second triangle is added only when the inner profile point has a positive
				// radial coordinate.
				if (profile[0][0] > 0.0)
				{
					paths.Add(new Path(source.Take(3)));
				}
				i++;
			}
			return paths;
		}

		public override string GetKindName()
		{
			return "Arc";
		}

		public override object Clone()
		{
			// The clone is built from the centre, which its constructor converts back to the same
			// origin. It gets cloned Angle objects, so later edits to one shape's angles do not
			// change the other's.
			ArcZone clone = new ArcZone(this.CenterX, this.CenterY, this.Radius, this.Orientation.Clone(), this.SweepAngle.Clone());
			this.Context.CopyTo(clone);
			return clone;
		}

		public PropertyStore ExportProperties()
		{
			// Three sections share the same key suffixes. Properties holds the values, Labels the
			// display names and Units the unit text, with Label having an empty unit.
			PropertyStore table = new PropertyStore();
			string section = "Properties";
			table.Set(section + ".Depth", this.Radius);
			table.Set(section + ".SweepAngle", this.SweepAngle.Degrees);
			table.Set(section + ".Orientation", this.Orientation.Degrees);
			table.Set(section + ".X", this.OriginX);
			table.Set(section + ".Y", this.OriginY);
			table.Set(section + ".Label", this.Label);
			section = "Labels";
			table.Set(section + ".Depth", "Depth");
			table.Set(section + ".SweepAngle", "SweepAngle");
			table.Set(section + ".Orientation", "Orientation");
			table.Set(section + ".X", "X");
			table.Set(section + ".Y", "Y");
			table.Set(section + ".Label", "Label");
			section = "Units";
			table.Set(section + ".Depth", "m");
			table.Set(section + ".SweepAngle", "degree");
			table.Set(section + ".Orientation", "degree");
			table.Set(section + ".X", "m");
			table.Set(section + ".Y", "m");
			table.Set(section + ".Label", "");
			return table;
		}

		public override List<DragHandle> CreateHandles()
		{
			// Collects the handle list first, then places each handle from the current geometry
			// through UpdateHandles.
			List<DragHandle> handles = this.GetHandles();
			this.UpdateHandles();
			return handles;
		}

		public override GraphicsPath BuildGraphicsPath()
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			// Draws a line from the origin to the start edge point, then the arc inside the
			// circle's bounding square. The arc starts at Orientation minus half the sweep and
			// runs for the sweep. CloseFigure adds the line back to the origin, which closes the
			// pie shape.
			graphicsPath.AddLine(this.OriginPoint, new PointF((float)this.StartPointX, (float)this.StartPointY));
			graphicsPath.AddArc((float)(this.OriginX - this.Radius), (float)(this.OriginY - this.Radius), 2f * (float)this.Radius, 2f * (float)this.Radius, (float)this.Orientation.Degrees - (float)this.sweepAngle.Degrees / 2f, (float)this.sweepAngle.Degrees);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		public override List<GraphicsPath> BuildClipPaths(double refX, double refY, Angle refOrientation)
		{
			// Collects the points where the reference line given by refX, refY and refOrientation
			// meets the arc. The arc is passed by its start angle, Orientation minus half the
			// sweep, and its sweep.
			List<PointF> hits = Intersections.Compute(refX, refY, refOrientation, this.OriginX, this.OriginY, this.Radius, new Angle(this.Orientation.Degrees - this.SweepAngle.Degrees / 2.0), this.SweepAngle);
			PointF startHit = Intersections.Compute(refX, refY, refOrientation, this.OriginX, this.OriginY, this.SweepStartX, this.SweepStartY);
			// A NaN coordinate means that edge has no intersection, so it is not added.
			if (!float.IsNaN(startHit.X) && !float.IsNaN(startHit.Y))
			{
				hits.Add(startHit);
			}
			PointF endHit = Intersections.Compute(refX, refY, refOrientation, this.OriginX, this.OriginY, this.SweepEndX, this.SweepEndY);
			// The end-edge hit is added when it exists and either the start hit was not added, or
			// the start hit's X or Y exceeds the end hit's by more than 0.001.
			if (!float.IsNaN(endHit.X) && !float.IsNaN(endHit.Y) && (!(hits.Count != 0 && !float.IsNaN(startHit.X) && !float.IsNaN(startHit.Y)) || (double)(startHit.X - endHit.X) > 0.001 || (double)(startHit.Y - endHit.Y) > 0.001))
			{
				hits.Add(endHit);
			}
			List<GraphicsPath> paths = new List<GraphicsPath>();
			if (hits.Count == 0)
			{
				return paths;
			}
			// An odd number of hits is padded by repeating the last one, so the loop below can
			// always take them in pairs. Three hits become four, and the last pair has zero
			// length.
			if (hits.Count % 2 > 0)
			{
				hits.Add(hits[hits.Count - 1]);
			}
			// After sorting, each consecutive pair becomes one line path, with both ends mapped
			// through another Intersections.Compute overload using the reference position and
			// orientation.
			hits.Sort(new Comparison<PointF>(PointComparer.Compare));
			for (int i = 0; i < hits.Count; i += 2)
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				PointF start = Intersections.Compute((double)hits[i].X, (double)hits[i].Y, 0.0, refX, refY, refOrientation);
				PointF end = Intersections.Compute((double)hits[i + 1].X, (double)hits[i + 1].Y, 0.0, refX, refY, refOrientation);
				graphicsPath.AddLine(start.X, start.Y, end.X, end.Y);
				paths.Add(graphicsPath);
			}
			return paths;
		}

		protected override void LoadProperties(PropertyStore data, string parameterRoot)
		{
			// The radius is written to base.Radius, so this class's 0.5 minimum is not applied
			// here, while SweepAngle still goes through its clamping setter. The current values
			// are passed as the second argument to GetDouble.
			base.Radius = data.GetDouble(parameterRoot + ".Radius", this.Radius);
			this.SweepAngle = new Angle(data.GetDouble(parameterRoot + ".SweepAngle", this.SweepAngle.Degrees));
		}

		public override void SaveProperties(PropertyStore data, string parameterRoot)
		{
			base.SaveProperties(data, parameterRoot);
			// Writes under the same .Radius and .SweepAngle keys that LoadProperties reads, after
			// the base class has written its own entries.
			data.Set(parameterRoot + ".Radius", this.Radius);
			data.Set(parameterRoot + ".SweepAngle", this.SweepAngle.Degrees);
		}

		protected override void ResetDefaults()
		{
			base.ResetDefaults();
			// Assigns SweepAngle before Radius, after the base defaults, giving a 50-unit radius.
			this.SweepAngle = Angle.Default;
			this.Radius = 50.0;
		}

		/// <summary>
		/// p1 becomes the origin and the direction from p1 to p2 becomes the Orientation, which is
		/// then snapped. For example, p1 (0,0) and p2 (30,40) give DrawnLength 50. Radius keeps its
		/// current value plus the snap offset computed from the three links.
		/// </summary>
		public override void InitializeFromPoints(PointF p1, PointF p2, DragContext units, bool generatedByTester)
		{
			this.AnchorX = (double)p1.X;
			this.AnchorY = (double)p1.Y;
			double dx = (double)(p2.X - p1.X);
			double dy = (double)(p2.Y - p1.Y);
			this.DrawnLength = Math.Sqrt(dx * dx + dy * dy);
			this.Orientation = new Angle(dy, dx);
			this.Orientation.Assign(DragContext.SnapAngle(units, this.Orientation, SnapMode.Default));
			this.Radius += DragContext.SnapOffset(units, new LineSegment[]
			{
				this.SweepStartLink,
				this.SweepEndLink,
				this.RadiusLink
			}, true, SnapMode.Default);
		}

		public override double ProbeSweepStartX(AnchorPoint direction)
		{
			// The probe methods repeat the edge and centre-line formulas, but use the
			// AnchorPoint's inner or outer distance in place of Radius.
			return this.OriginX + direction.InnerDistance * Math.Cos(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeSweepStartY(AnchorPoint direction)
		{
			return this.OriginY + direction.InnerDistance * Math.Sin(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeSweepEndX(AnchorPoint direction)
		{
			return this.OriginX + direction.InnerDistance * Math.Cos(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeSweepEndY(AnchorPoint direction)
		{
			return this.OriginY + direction.InnerDistance * Math.Sin(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeOuterSweepStartX(AnchorPoint direction)
		{
			return this.OriginX + direction.OuterDistance * Math.Cos(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeOuterSweepStartY(AnchorPoint direction)
		{
			return this.OriginY + direction.OuterDistance * Math.Sin(this.Orientation.Radians - this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeOuterSweepEndX(AnchorPoint direction)
		{
			return this.OriginX + direction.OuterDistance * Math.Cos(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeOuterSweepEndY(AnchorPoint direction)
		{
			return this.OriginY + direction.OuterDistance * Math.Sin(this.Orientation.Radians + this.SweepAngle.Radians / 2.0);
		}

		public override double ProbeRadiusX(AnchorPoint direction)
		{
			return this.OriginX + direction.InnerDistance * this.Orientation.Cos;
		}

		public override double ProbeRadiusY(AnchorPoint direction)
		{
			return this.OriginY + direction.InnerDistance * this.Orientation.Sin;
		}

		public override double ProbeOuterRadiusX(AnchorPoint direction)
		{
			return this.OriginX + direction.OuterDistance * this.Orientation.Cos;
		}

		public override double ProbeOuterRadiusY(AnchorPoint direction)
		{
			return this.OriginY + direction.OuterDistance * this.Orientation.Sin;
		}

		protected override void UpdateHandles()
		{
			// Places the move handle at the centre, not at the origin, and each resize handle on
			// the point it controls.
			base.UpdateHandles();
			this.MoveHandle.X = this.CenterX;
			this.MoveHandle.Y = this.CenterY;
			this.MoveHandle.Rotatable = false;
			this.SweepStartHandle.X = this.SweepStartX;
			this.SweepStartHandle.Y = this.SweepStartY;
			this.SweepStartHandle.Directional = true;
			// Rotates each sweep handle 90 degrees outward from its edge. With Orientation 0 and
			// sweep 60, the start handle points at -120 degrees and the end handle at 120 degrees.
			this.SweepStartHandle.Rotation.Degrees = this.Orientation.Degrees - this.SweepAngle.Degrees / 2.0 - 90.0;
			this.SweepEndHandle.X = this.SweepEndX;
			this.SweepEndHandle.Y = this.SweepEndY;
			this.SweepEndHandle.Directional = true;
			this.SweepEndHandle.Rotation.Degrees = this.Orientation.Degrees + this.SweepAngle.Degrees / 2.0 + 90.0;
			this.radiusHandle.X = this.RadiusX;
			this.radiusHandle.Y = this.RadiusY;
			this.radiusHandle.Directional = true;
			this.radiusHandle.Rotation.Degrees = this.Orientation.Degrees;
		}

		/// <summary>
		/// Handles every handle's drag events and tells the handles apart by reference comparison
		/// with sender. Any other sender is passed on to the base class.
		/// </summary>
		protected override void ApplyHandleDrag(object sender, double X, double Y, bool gridModifierKeyPressed, DragContext units, ProjectChangedStage stage)
		{
			AudienceZoneChangedTypes audienceZoneChangedTypes = (stage == ProjectChangedStage.FinishedDragging) ? AudienceZoneChangedTypes.FinalPosition : AudienceZoneChangedTypes.ProcessPosition;
			if (sender == null)
			{
				return;
			}
			// The change on Context is opened once per drag and kept in pendingChange until
			// CompleteDrag clears it.
			if (this.pendingChange == null)
			{
				this.pendingChange = this.Context.BeginChange(this);
			}
			// Each starting value is recorded only while it still holds its sentinel, so these
			// checks run on the first event of a drag and are skipped until CompleteDrag resets
			// them.
			if (double.IsNaN(this.DragOriginX))
			{
				this.DragOriginX = this.OriginX;
			}
			if (double.IsNaN(this.DragOriginY))
			{
				this.DragOriginY = this.OriginY;
			}
			if (this.DragStartSweepAngle.IsUndefined)
			{
				this.DragStartSweepAngle = this.SweepAngle.Clone();
			}
			if (this.DragStartOrientation.IsUndefined)
			{
				this.DragStartOrientation = this.Orientation.Clone();
			}
			if (double.IsNaN(this.DragStartRadius))
			{
				this.DragStartRadius = this.Radius;
			}
			if (sender == this.MoveHandle)
			{
				// Dragging the move handle sets the centre, which the setters convert into a new
				// origin. Only OriginX is then snapped.
				this.CenterX = X;
				this.CenterY = Y;
				this.OriginX = DragContext.SnapOffset(this.OriginX, units, this.ControlPoints, this.Orientation, SnapMode.Default);
				if (gridModifierKeyPressed)
				{
					// With the modifier pressed, the direction of movement since the drag began is
					// rounded to a multiple of 45 degrees (pi/4). An even octant keeps only the
					// larger axis. For example, moving (10,3) gives about 17 degrees, octant 0,
					// and a purely horizontal move.
					int octant = (int)Math.Round(Math.Atan2(this.OriginY - this.DragOriginY, this.OriginX - this.DragOriginX) / 0.7853981633974483);
					if (octant % 2 == 0)
					{
						if (Math.Abs(this.OriginX - this.DragOriginX) > Math.Abs(this.OriginY - this.DragOriginY))
						{
							this.OriginY = this.DragOriginY;
						}
						else
						{
							this.OriginX = this.DragOriginX;
						}
					}
					else
					{
						// An odd octant forces a diagonal, setting both offsets to the larger
						// magnitude with their own signs. For example, moving (10,8) gives about
						// 39 degrees, octant 1, and a result of (10,10).
						this.OriginY = this.DragOriginY + (double)Math.Sign(this.OriginY - this.DragOriginY) * Math.Max(Math.Abs(this.OriginY - this.DragOriginY), Math.Abs(this.OriginX - this.DragOriginX));
						this.OriginX = this.DragOriginX + (double)Math.Sign(this.OriginX - this.DragOriginX) * Math.Max(Math.Abs(this.OriginY - this.DragOriginY), Math.Abs(this.OriginX - this.DragOriginX));
					}
				}
				this.RaiseChanged(this.MoveHandle.GetChangeInfo(), AudienceZoneChangedTypes.Position | audienceZoneChangedTypes, stage);
				return;
			}
			if (sender == this.SweepEndHandle)
			{
				// The pointer's angle is measured from the origin. With the modifier pressed, it
				// is rounded to the nearest 15 degrees.
				Angle pointerAngle = new Angle(Y - this.OriginY, X - this.OriginX);
				if (gridModifierKeyPressed)
				{
					pointerAngle.Degrees = Math.Round(pointerAngle.Degrees / 15.0) * 15.0;
				}
				// The new sweep is the pointer angle minus Orientation minus half the current
				// sweep, built with the true flag. With Orientation 0, sweep 60 and the pointer at
				// 70, this gives 40.
				Angle newSweep = new Angle(pointerAngle.Degrees - this.Orientation.Degrees - this.SweepAngle.Degrees / 2.0, true);
				Angle previousSweep = this.SweepAngle.Clone();
				this.SweepAngle.Assign(newSweep);
				Angle orientation = this.Orientation;
				// This subtracts half the sweep change from the local orientation's degrees. In
				// the example above, (60 - 40) / 2 = 10 is subtracted. previousSweep then holds
				// the new sweep, so the second adjustment after snapping uses only the snap's
				// change.
				orientation.Degrees -= (previousSweep.Degrees - this.SweepAngle.Degrees) / 2.0;
				previousSweep.Degrees = this.SweepAngle.Degrees;
				if (!gridModifierKeyPressed)
				{
					// Without the modifier, the sweep is replaced by the angle snapped against the
					// end link.
					this.SweepAngle.Assign(DragContext.SnapAngle(units, new LineSegment[]
					{
						this.SweepEndLink
					}, SnapMode.Default));
				}
				Angle snappedOrientation = this.Orientation;
				snappedOrientation.Degrees -= (previousSweep.Degrees - this.SweepAngle.Degrees) / 2.0;
				this.RaiseChanged(this.SweepEndHandle.GetChangeInfo(), AudienceZoneChangedTypes.Size | audienceZoneChangedTypes, stage);
				this.Refresh(ShapeBase.RefreshKind.Paths);
				return;
			}
			if (sender == this.SweepStartHandle)
			{
				Angle pointerAngle = new Angle(Y - this.OriginY, X - this.OriginX);
				if (gridModifierKeyPressed)
				{
					pointerAngle.Degrees = Math.Round(pointerAngle.Degrees / 15.0) * 15.0;
				}
				// This mirrors the end-handle branch. Half the current sweep is added here instead
				// of subtracted, the result is written with AssignSigned, and the orientation
				// adjustment has the opposite sign.
				Angle newSweep = new Angle(pointerAngle.Degrees - this.Orientation.Degrees + this.SweepAngle.Degrees / 2.0);
				Angle previousSweep = this.SweepAngle.Clone();
				this.SweepAngle.AssignSigned(newSweep);
				Angle orientation = this.Orientation;
				orientation.Degrees += (previousSweep.Degrees - this.SweepAngle.Degrees) / 2.0;
				previousSweep.Degrees = this.SweepAngle.Degrees;
				if (!gridModifierKeyPressed)
				{
					this.SweepAngle.AssignSigned(DragContext.SnapAngle(units, new LineSegment[]
					{
						this.SweepStartLink
					}, SnapMode.Default));
				}
				Angle snappedOrientation = this.Orientation;
				snappedOrientation.Degrees += (previousSweep.Degrees - this.SweepAngle.Degrees) / 2.0;
				this.RaiseChanged(this.SweepStartHandle.GetChangeInfo(), AudienceZoneChangedTypes.Size | audienceZoneChangedTypes, stage);
				this.Refresh(ShapeBase.RefreshKind.Paths);
				return;
			}
			if (sender == this.radiusHandle)
			{
				// The new radius is the pointer's distance from the origin, plus the snap offset.
				// The Radius setter then raises any result below 0.5. For example, a pointer at
				// (30,40) from an origin at (0,0) gives 50.
				this.Radius = Math.Sqrt((X - this.OriginX) * (X - this.OriginX) + (Y - this.OriginY) * (Y - this.OriginY));
				this.Radius += DragContext.SnapOffset(units, new LineSegment[]
				{
					this.SweepStartLink,
					this.SweepEndLink,
					this.RadiusLink
				}, true, SnapMode.Default);
				// For an OffsetArcZone, the offset at drag start is recorded once. With the
				// modifier pressed, the offset takes up the radius change: a start radius of 50
				// dragged to 40 with a start offset of 0 gives an offset of 10. Without the
				// modifier, the starting offset is restored.
				if (this is OffsetArcZone)
				{
					if (double.IsNaN(((OffsetArcZone)this).DragStartOffset))
					{
						((OffsetArcZone)this).DragStartOffset = this.StartOffset;
					}
					if (gridModifierKeyPressed)
					{
						this.StartOffset = ((OffsetArcZone)this).DragStartOffset + (this.DragStartRadius - this.Radius);
					}
					else
					{
						this.StartOffset = ((OffsetArcZone)this).DragStartOffset;
					}
				}
				this.RaiseChanged(this.radiusHandle.GetChangeInfo(), AudienceZoneChangedTypes.Size | audienceZoneChangedTypes, stage);
				return;
			}
			base.ApplyHandleDrag(sender, X, Y, gridModifierKeyPressed, units, stage);
		}

		/// <summary>
		/// Acts only if a drag actually began, which is the case when DragOriginX is not NaN. It
		/// then replays the position as a Drag-stage event, ends the change on Context, and sends
		/// it again as FinishedDragging. The drag state is reset whether or not a drag began.
		/// </summary>
		protected override void CompleteDrag(object sender, double X, double Y, bool gridModifierKeyPressed, DragContext units)
		{
			if (!double.IsNaN(this.DragOriginX))
			{
				this.ApplyHandleDrag(sender, X, Y, gridModifierKeyPressed, units, ProjectChangedStage.Drag);
				this.Context.EndChange(this, false);
				this.ApplyHandleDrag(sender, X, Y, gridModifierKeyPressed, units, ProjectChangedStage.FinishedDragging);
			}
			this.pendingChange = null;
			this.DragOriginX = double.NaN;
			this.DragOriginY = double.NaN;
			this.DragStartRadius = double.NaN;
			// The sweep and orientation sentinels are reset to a plain new Angle().
			// ApplyHandleDrag then tests them with IsUndefined.
			this.DragStartSweepAngle = new Angle();
			this.DragStartOrientation = new Angle();
			if (!(this is OffsetArcZone))
			{
				return;
			}
			((OffsetArcZone)this).DragStartOffset = double.NaN;
		}

		internal override List<DragHandle> GetHandles()
		{
			// Adds this shape's four handles after the base class's handles, in the order move,
			// sweep end, radius and sweep start.
			List<DragHandle> handles = base.GetHandles();
			handles.Add(this.MoveHandle);
			handles.Add(this.SweepEndHandle);
			handles.Add(this.radiusHandle);
			handles.Add(this.SweepStartHandle);
			return handles;
		}
	}
}
