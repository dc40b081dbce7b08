/*
 * Models an editable straight line between a start point and an end point, kept as four coordinate
 * fields that every property and editing method reads and writes directly. Centre, length and
 * direction are derived from the two ends and rewritten by moving one or both ends. Four lazily
 * created handles (centre, start, end, rotation) send drag events into OnHandleMoved, which routes
 * each one to a move or rotate helper that snaps the result and then raises Changed. LoadFrom and
 * SaveTo store the label, the four coordinates and the layout under keys built from a prefix.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using BRASATRA.Focus.Model;
using Persistence2;
using Geometry;
using BRASATRA.Focus;


namespace SoundSystems {
	/// <summary>Line stretched between two given points.</summary>
	/// <remarks>
	/// <para>The direction V is accessible through the
	/// <see cref="Direction"/> 
	/// property (V = (L<sub>1</sub> - L<sub>0</sub>) / |L<sub>1</sub> - L<sub>0</sub>|).</para></remarks>
	internal partial class LineShape : ShapeBase {
		//! constructor
		public LineShape(double x1, double y1, double x2, double y2, string label) {
			// hvqb must exist before any handle event, because UpdateHandles and RotateWithHandle
			// read its blft flag.
			hvqb = new Vector();
			hvqf = x1;
			hvqg = y1;
			hvqh = x2;
			hvqi = y2;
			Label = label;
			Layout = new ShapeLayout();
		}

		//! constructor
		public LineShape(double x1, double y1, double x2, double y2)
			: this(x1, y1, x2, y2, Strings.vxuu) { }

		//! constructor
		public LineShape(string label)
			: this(-5, 0, 5, 0, label) { }

		//! constructor (default label)
		public LineShape()
			: this(Strings.vxuu) { }

		//! constructor
		public LineShape(PropertyStore bag, string prefix) {
			// Layout is created before LoadFrom because LoadFrom reads layout data into it with
			// otum.
			hvqb = new Vector();
			Layout = new ShapeLayout();
			LoadFrom(bag, prefix);
		}

		/// <inheritdoc/>
		public ShapeLayout Layout {
			get { return hvnn; }
			set { hvnn = value; }
		}

		/// <inheritdoc/>
		public override string Label {
			get { return hvnk; }
			set { hvnk = value; }
		}

		/// <summary>[m] X1 coordinate of this ray.</summary>
		public double StartX {
			get { return hvqf; }
			// A new value is refused if it would put the start on the end and leave a zero-length
			// line. Any change sets hvnj.blft so the Direction getter recomputes hvnj.
			set { if (!((value == hvqh) && (hvqg == hvqi))) { hvqf = value; if (hvnj != null) hvnj.blft = true; } }
		}

		/// <summary>[m] X2 coordinate of this ray.</summary>
		public double EndX {
			get { return hvqh; }
			set { if (!((value == hvqf) && (hvqg == hvqi))) { hvqh = value; if (hvnj != null) hvnj.blft = true; } }
		}

		/// <summary>[m] Y1 coordinate of this ray.</summary>
		public double StartY {
			get { return hvqg; }
			set { if (!((value == hvqi) && (hvqf == hvqh))) { hvqg = value; if (hvnj != null) hvnj.blft = true; } }
		}

		/// <summary>[m] Y2 coordinate of this ray.</summary>
		public double EndY {
			get { return hvqi; }
			set { if (!((value == hvqg) && (hvqf == hvqh))) { hvqi = value; if (hvnj != null) hvnj.blft = true; } }
		}

		/// <summary>[m] X translation.</summary>
		private double DeltaX {
			get { return EndX - StartX; }
			// Only the end moves. For example, with start 2 and end 10, setting DeltaX to 4 moves
			// the end to 6.
			set { EndX = StartX + value; }
		}

		/// <summary>[m] Y translation.</summary>
		private double DeltaY {
			get { return EndY - StartY; }
			set { EndY = StartY + value; }
		}

		/// <summary>[m] X center coordinate.</summary>
		public double CenterX {
			get { return (StartX + EndX) / 2; }
			set {
				// Both ends shift by the same amount, so the length is kept. For example, with
				// ends 0 and 10 the centre is 5, and setting it to 8 gives delta 3 and ends 3 and
				// 13.
				var delta = value - CenterX;
				hvqf += delta;
				hvqh += delta;
				if (hvnj != null) hvnj.blft = true;
			}
		}

		/// <summary>[m] Y center coordinate.</summary>
		public double CenterY {
			get { return (StartY + EndY) / 2; }
			set {
				var delta = value - CenterY;
				hvqg += delta;
				hvqi += delta;
				if (hvnj != null) hvnj.blft = true;
			}
		}

		/// <summary>[m] Length.</summary>
		public double Length {
			get { return Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY); }
			// Both deltas are scaled while the start stays fixed: a length of 10 set to 5 gives
			// factor 0.5 and halves DeltaX and DeltaY. Zero and negative values are ignored.
			set { if (value > 0) { var factor = value / Length; DeltaX *= factor; DeltaY *= factor; } }
		}

		/// <inheritdoc/>
		public Vector Direction {
			get {
				if (hvnj == null)
					Direction = new Vector(DeltaY, DeltaX);
				else if (hvnj.blft)
					hvnj.blfv = GeometryHelper.xjsh(DeltaX, DeltaY);
				return hvnj;
			}
			set {
				// The current length is read before DeltaX changes, so the new direction keeps the
				// old length.
				var length = Length;
				DeltaX = length * value.blft;
				DeltaY = length * value.blfw;
				if (hvnj == null)
					hvnj = new Vector(DeltaY, DeltaX);
			}
		}

		/// <summary>Start point.</summary>
		public PointF StartPoint {
			get { return new PointF((float)hvqf, (float)hvqg); }
			set {
				// As with the coordinate setters, a point equal to the other end is ignored, so
				// the line cannot collapse to a point.
				if (!((value.X == hvqh) && (value.Y == hvqi))) {
					hvqf = value.X;
					hvqg = value.Y;
					if (hvnj != null) hvnj.blft = true;
				}
			}
		}

		/// <summary>End point.</summary>
		public PointF EndPoint {
			get { return new PointF((float)hvqh, (float)hvqi); }
			set {
				if (!((value.X == hvqf) && (value.Y == hvqg))) {
					hvqh = value.X;
					hvqi = value.Y;
					if (hvnj != null) hvnj.blft = true;
				}
			}
		}

		/// <summary>Center point.</summary>
		public PointF CenterPoint {
			get { return new PointF((float)CenterX, (float)CenterY); }
			set { CenterX = value.X; CenterY = value.Y; }
		}

		/// <summary>Coordinates (start and end point).</summary>
		public Segment Coordinates {
			get { return new Segment(StartPoint, EndPoint); }
		}

		/// <inheritdoc/>
		public override double PositionX {
			// The shape's position is its centre, while its anchor (below) is the start point.
			get { return CenterX; }
			set { CenterX = value; }
		}

		/// <inheritdoc/>
		public override double PositionY {
			get { return CenterY; }
			set { CenterY = value; }
		}

		/// <inheritdoc/>
		public override double AnchorX {
			get { return StartX; }
			set { StartX = value; }
		}

		/// <inheritdoc/>
		public override double AnchorY {
			get { return StartY; }
			set { StartY = value; }
		}

		/// <summary>Direction of this line.</summary>
		public override Vector Orientation {
			get { return Direction; }
		}

		//! raised when the position (or some other value) is changed
		public event ShapeChangedHandler Changed;

		/// <inheritdoc/>
		public override GraphicsPath BuildPath() {
			var path = new GraphicsPath();
			path.AddLine((float)StartX, (float)StartY, (float)EndX, (float)EndY);
			return path;
		}

		//! graphicspath used to draw this ray in line arrays
		public virtual IEnumerable<GraphicsPath> CreateOutlinePaths(double halfWidth) {
			// The angle is turned a quarter turn from the line, so both segments below run across
			// the line.
			var cos = Math.Cos(Direction.blfv - Math.PI / 2);
			var sin = Math.Sin(Direction.blfv - Math.PI / 2);
			var paths = new List<GraphicsPath>();
			var startPath = new GraphicsPath();
			var endPath = new GraphicsPath();
			// Each end gets a cross segment of length 2·halfWidth centred on that end. For
			// example, with halfWidth 1, cos 1 and sin 0, the start segment runs from StartX−1 to
			// StartX+1 at StartY.
			startPath.AddLine((float)(StartX - halfWidth * cos),
				(float)(StartY - halfWidth * sin),
				(float)(StartX + halfWidth * cos),
				(float)(StartY + halfWidth * sin));
			paths.Add(startPath);
			endPath.AddLine((float)(EndX - halfWidth * cos),
				(float)(EndY - halfWidth * sin),
				(float)(EndX + halfWidth * cos),
				(float)(EndY + halfWidth * sin));
			paths.Add(endPath);
			return paths;
		}

		//! ToString override
		public override string ToString() {
			return Label;
		}

		//! comparison method
		public static int CompareShapes(LineShape first, LineShape second) {
			int result;
			// Shapes are ordered by label first, and sagq's text breaks ties between equal labels.
			if ((result = string.Compare(first.Label, second.Label)) == 0)
				result = string.Compare(first.sagq.ToString(),
					second.sagq.ToString());
			return result;
		}

		//! graphicspath used to draw the rotation angle arch in line arrays
		public GraphicsPath BuildRotationArc(double radius) {
			// Before GetHandles has created the rotation handle there is nothing to draw, so an
			// empty path is returned.
			if (hvqe == null)
				return new GraphicsPath();
			return PathBuilder.kjqx(new PointF((float)CenterX, (float)CenterY),
				new Vector(hvqe.eeql.blfu - 180),
				radius);
		}

		/// <inheritdoc/>
		public override List<Handle> GetHandles() {
			var handles = new List<Handle>();
			// All four handles are created and subscribed together on the first call only, which
			// keeps later calls from adding duplicate event subscriptions.
			if (sagp == null) {
				sagp = new Handle(0, 0, HandleStyle.qpuc, this, false);
				sagp.qvfq += OnHandleMoved;
				sagp.qvfr += OnHandleDragEnded;
				sagp.utyc = false;
				hvqd = new Handle(0, 0, HandleStyle.qpuc, this, false);
				hvqd.qvfq += OnHandleMoved;
				hvqd.qvfr += OnHandleDragEnded;
				hvqc = new Handle(0, 0, HandleStyle.qpuc, this, false);
				hvqc.qvfq += OnHandleMoved;
				hvqc.qvfr += OnHandleDragEnded;
				hvqe = new RotationHandle(0, 0, 20, Direction.dbeg(), 1, this, false);
				hvqe.qvfq += OnHandleMoved;
				hvqe.qvfr += OnHandleDragEnded;
			}
			// Handle positions are refreshed on every call, including calls after the line was
			// moved by code.
			UpdateHandles();
			// The list order is always centre, start, end, rotation.
			handles.Add(sagp);
			handles.Add(hvqd);
			handles.Add(hvqc);
			handles.Add(hvqe);
			return handles;
		}

		//! point near a segment is added to point list
		public bool IsPointNear(PointF point, double scale, double tolerance) {
			// The xjsh result for the point against the segment is divided by scale before the
			// test. For example, 3 with scale 2 gives 1.5, which is near under tolerance 2.
			return (GeometryHelper.xjsh(point, StartPoint, EndPoint) / scale) < tolerance;
		}

		/// <inheritdoc/>
		public override void DragEndpoint(PointF start, PointF end,
			Snapper snapper,
			bool modifier) {
			// The start is written straight to the fields, skipping the setter's zero-length
			// check.
			hvqf = start.X;
			hvqg = start.Y;
			if (hvnj != null) hvnj.blft = true;
			var snapped = Snapper.jeic(end,
				snapper,
				new PointF[] { end },
				new Segment[] { },
				SnapOptions.mkbs);
			EndX = snapped.X;
			EndY = snapped.Y;
			// If point snapping moved the end, that snapped end is kept and no angle snapping is
			// applied.
			if (snapped != end)
				return;
			var length = Length;
			Direction.dbeg(Snapper.pce(snapper,
				new Segment[] { new Segment(start, snapped) },
				SnapOptions.mkbs));
			// The end is rebuilt from the start at the earlier length along the snapped direction.
			hvqh = hvqf + (length * Direction.blft);
			hvqi = hvqg + (length * Direction.blfw);
		}

		//! raises the Changed event
		public virtual void RaiseChanged(object sender, ChangeOrigin origin, ChangeKind kind) {
			// gppc is called even when nothing is subscribed to Changed.
			if (Changed != null)
				Changed(this, new ShapeChangedEventArgs(sender, origin, kind));
			gppc(sender, (int)origin, kind);
		}

		/// <inheritdoc/>
		public override object Clone() {
			// Only the coordinates and the label are copied. The clone gets a new layout, no
			// handles and no subscribers.
			return new LineShape(hvqf, hvqg, hvqh, hvqi, Label);
		}

		/// <inheritdoc/>
		public override void LoadFrom(PropertyStore bag, string prefix) {
			base.LoadFrom(bag, prefix);
			// The defaults match the label-only constructor: a horizontal line from (−5, 0) to (5,
			// 0) with the vxuu label.
			Label = bag.ludq(prefix + ".Label", Strings.vxuu);
			hvqf = bag.ludq(prefix + ".X1", -5d);
			hvqg = bag.ludq(prefix + ".Y1", 0d);
			hvqh = bag.ludq(prefix + ".X2", 5d);
			hvqi = bag.ludq(prefix + ".Y2", 0d);
			if (hvnj != null) hvnj.blft = true;
			// Layout data sits under a ".LayoutBitmapSide" sub-prefix, matching the key SaveTo
			// writes.
			Layout.otum(bag, prefix + ".LayoutBitmapSide");
		}

		/// <inheritdoc/>
		public override void SaveTo(PropertyStore bag, string prefix) {
			base.SaveTo(bag, prefix);
			bag.ludz(prefix + ".Label", Label);
			// The keys must stay identical to those read in LoadFrom so that saved shapes load
			// back.
			bag.ludz(prefix + ".X1", hvqf);
			bag.ludz(prefix + ".Y1", hvqg);
			bag.ludz(prefix + ".X2", hvqh);
			bag.ludz(prefix + ".Y2", hvqi);
			Layout.otun(bag, prefix + ".LayoutBitmapSide");
		}

		/// <inheritdoc/>
		public override List<GraphicsPath> BuildHatch(double spacing, double offset, Vector direction) {
			// A line is given an empty list here, so no hatch lines are drawn for it.
			return new List<GraphicsPath>();
		}

		/// <inheritdoc/>
		public override void RotateInward() {
			// Each rotate method follows the same steps: save the centre, rebuild the end from the
			// start at the same length and the new angle, then restore the centre, so the line
			// turns about its midpoint.
			var positionX = PositionX;
			var positionY = PositionY;
			var length = Length;
			var angle = Vector.blfv.blfv - Orientation.blfv;
			hvqh = hvqf + (length * Math.Cos(angle));
			hvqi = hvqg + (length * Math.Sin(angle));
			PositionX = positionX;
			PositionY = positionY;
			RaiseChanged(null, ChangeOrigin.upov, ChangeKind.eyiw);
		}

		/// <inheritdoc/>
		public override void RotateOutward() {
			var positionX = PositionX;
			var positionY = PositionY;
			var length = Length;
			var angle = -Orientation.blfv;
			hvqh = hvqf + (length * Math.Cos(angle));
			hvqi = hvqg + (length * Math.Sin(angle));
			PositionX = positionX;
			PositionY = positionY;
			RaiseChanged(null, ChangeOrigin.upov, ChangeKind.eyiw);
		}

		/// <inheritdoc/>
		public override void RotateLeft() {
			var positionX = PositionX;
			var positionY = PositionY;
			var length = Length;
			var angle = Orientation.blfv + Vector.blfu.blfv;
			hvqh = hvqf + (length * Math.Cos(angle));
			hvqi = hvqg + (length * Math.Sin(angle));
			PositionX = positionX;
			PositionY = positionY;
			RaiseChanged(null, ChangeOrigin.upov, ChangeKind.eyiw);
		}

		/// <inheritdoc/>
		public override void RotateRight() {
			var positionX = PositionX;
			var positionY = PositionY;
			var length = Length;
			var angle = Orientation.blfv - Vector.blfu.blfv;
			hvqh = hvqf + (length * Math.Cos(angle));
			hvqi = hvqg + (length * Math.Sin(angle));
			PositionX = positionX;
			PositionY = positionY;
			RaiseChanged(null, ChangeOrigin.upov, ChangeKind.eyiw);
		}

		//! initializes drag handles
		protected virtual void UpdateHandles() {
			sagp.pwal = CenterX;
			sagp.pwam = CenterY;
			hvqd.pwal = StartX;
			hvqd.pwam = StartY;
			hvqc.pwal = EndX;
			hvqc.pwam = EndY;
			hvqe.eeql = CenterX;
			hvqe.eeqm = CenterY;
			hvqe.eeqn = 15;
			// The rotation handle's angle is reset from the direction only between drags, while
			// hvqb.blft is set, so an angle left by a drag in progress is kept.
			if (hvqb.blft)
				hvqe.eeql.blfu = Direction.blfu + 180;
		}

		//! finishes a handle drag
		protected override void OnHandleDragEnded(object sender, double x,
			double y, bool modifier,
			Snapper snapper) {
			// The final position is replayed with kind eyiw, and hvqb.blft is then set so the next
			// rotation drag captures a new starting angle.
			OnHandleMoved(sender, x, y, modifier, snapper, ChangeKind.eyiw);
			hvqb.blft = true;
			return;
		}

		protected virtual void OnHandleMoved(object sender, double x,
			double y, bool modifier,
			Snapper snapper, ChangeKind kind) {
			// Handles are told apart by reference, and a sender that matches none of the four is
			// ignored.
			if (sender == sagp) {
				MoveCenter(sender, x, y, snapper, kind);
			}
			else if (sender == hvqd) {
				MoveStartPoint(sender, x, y, snapper, kind);
			}
			else if (sender == hvqc) {
				MoveEndPoint(sender, x, y, snapper, kind);
			}
			else if (sender.Equals(hvqe)) {
				RotateWithHandle(sender, x, y, kind);
			}
		}

		private void RotateWithHandle(object sender, double x,
			double y, ChangeKind kind) {
			// On the first move of a drag, the handle's current angle is stored in hvqb.blfu as
			// the angle the drag started from.
			if (hvqb.blft) {
				hvqb.blfu = hvqe.eeql.blfu;
				hvqb.blft = false;
			}
			var dx = x - CenterX;
			var dy = y - CenterY;
			var pointer = new Vector(dy, dx);
			pointer.dbeh(Direction);
			pointer.dbeh(Vector.blfv);
			// The pointer angle is rounded to a multiple of 180. For example, 100 gives
			// round(0.56) = 1, so 180, and 80 gives 0.
			var step = new Vector(Math.Round(pointer.blfu / 180d) * 180d);
			var previous = hvqe.eeql.dbeg();
			hvqe.eeql.blfu = Direction.blfu + Vector.blfv.blfu + step.blfu;
			// Only kind eyiv rotates the line itself, and Changed is raised only if the angle
			// differs from the drag's starting angle by more than 0.001. Other kinds only move the
			// handle and raise eyit when its angle changed since the previous move.
			if (kind == ChangeKind.eyiv) {
				var centerX = CenterX;
				var centerY = CenterY;
				var length = Length;
				// The direction is set 180 from the handle angle, the end is rebuilt from the
				// start at the same length, and the centre is restored.
				Direction.blfu = hvqe.eeql.blfu + 180;
				hvqh = hvqf + (length * Direction.blft);
				hvqi = hvqg + (length * Direction.blfw);
				CenterX = centerX;
				CenterY = centerY;
				if (Math.Abs(hvqb.blfu - hvqe.eeql.blfu) > 0.001)
					RaiseChanged(sender, ChangeOrigin.upov, kind);
			}
			else if (Math.Abs(previous.blfu - hvqe.eeql.blfu) > 0.001) {
				RaiseChanged(sender, ChangeOrigin.upov, ChangeKind.eyit);
			}
		}

		private void MoveEndPoint(object sender, double x,
			double y, Snapper snapper,
			ChangeKind kind) {
			var pointX = (float)x;
			var pointY = (float)y;
			var point = new PointF(pointX, pointY);
			var snapped = Snapper.jeic(point,
				snapper,
				new PointF[] { point },
				new Segment[] { },
				SnapOptions.mkbs);
			EndPoint = snapped;
			// Angle snapping runs only when point snapping left the point unchanged. The end is
			// then recomputed at the same length along the snapped direction.
			if (snapped == point) {
				var length = Length;
				Direction.dbeg(Snapper.pce(snapper,
					new Segment[] { Coordinates },
					SnapOptions.mkbs));
				hvqh = hvqf + (length * Direction.blft);
				hvqi = hvqg + (length * Direction.blfw);
			}
			RaiseChanged(sender, ChangeOrigin.upov, kind);
		}

		private void MoveStartPoint(object sender, double x,
			double y, Snapper snapper,
			ChangeKind kind) {
			var pointX = (float)x;
			var pointY = (float)y;
			var point = new PointF(pointX, pointY);
			// The old end is recorded so it can be restored after angle snapping has moved it.
			var previousEnd = EndPoint;
			var snapped = Snapper.jeic(point,
				snapper,
				new PointF[] { point },
				new Segment[] { },
				SnapOptions.mkbs);
			StartPoint = snapped;
			if (snapped == point) {
				var length = Length;
				Direction.dbeg(Snapper.pce(snapper,
					new Segment[] { Coordinates },
					SnapOptions.mkbs));
				hvqh = hvqf + (length * Direction.blft);
				hvqi = hvqg + (length * Direction.blfw);
				// Shifting the whole line by the end's drift puts the end back where it was, so
				// dragging the start never moves the end.
				var dx = previousEnd.X - EndX;
				var dy = previousEnd.Y - EndY;
				StartX += dx;
				StartY += dy;
				EndX += dx;
				EndY += dy;
			}
			RaiseChanged(sender, ChangeOrigin.upov, kind);
		}

		private void MoveCenter(object sender, double x,
			double y, Snapper snapper,
			ChangeKind kind) {
			// The centre is moved first and then snapped against the line's own end points and
			// segment.
			CenterX = x;
			CenterY = y;
			CenterPoint = Snapper.jeic(CenterPoint,
				snapper,
				new PointF[] { StartPoint, EndPoint },
				new Segment[] { Coordinates },
				SnapOptions.mkbs);
			RaiseChanged(sender, ChangeOrigin.upov, kind);
		}
	}
}
