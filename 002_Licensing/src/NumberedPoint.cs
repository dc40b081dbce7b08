/*
 * Represents a numbered point that either sits free in the plane or is attached to an IShapeModel,
 * whose Display zone then fixes its position. A free point keeps raw X/Y/Z values. An attached
 * point keeps zone-relative values: depth and lateral offset for straight-edged zones, or depth
 * and angular offset for arc zones. Setting Position or OriginX/OriginY converts plane coordinates
 * into those values and clamps them to the zone, and reading converts them back. Two handles drive
 * editing: Anchor moves the point and endpoint sets its facing angle. The Create* methods build
 * drawing paths around the current position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using S4.Core;
using Geometry;
using Persistence2;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
// ReSharper disable PossiblyImpureMethodCallOnReadonlyVariable

namespace Licensing {
  internal class NumberedPoint : ShapeBase {
    [Flags]
    internal enum StepRule {
      None = 0x0000,
      Minimal = 0x0001,
      Moderate = 0x0002,
      Maximal = 0x0003,
      Tight = 0x0004,
      Loose = 0x0005
    }

    /// <summary>
    /// Used as a bit mask in OnZoneChanged, where it covers the two lowest change-type bits.
    /// </summary>
    private const int DragStages = 3;

    protected double pivotX;
    protected double pivotY;
    private            int    number;
    /// <summary>
    /// freeX, freeY and freeZ hold the coordinates only while no model is attached.
    /// </summary>
    private            double freeX;
    private            double freeY;
    private            double freeZ;
    /// <summary>
    /// depth and lateral are zone-relative coordinates, used only while a model is attached.
    /// </summary>
    private            double depth;
    private            double lateral;
    private            Angle2 angularOffset;
    private            Angle2 angle;
    private            IShapeModel model;
    /// <summary>
    /// forwardReach and backwardReach are set by MeasureBounds and read by GetHalfSpan.
    /// </summary>
    private            double forwardReach;
    private            double backwardReach;
    private            bool   keepFree;
    public  PolygonHandle endpoint;

    /// <summary>
    /// Position and Z are assigned before CreateHandles runs and before any model exists, so they
    /// land in the free fields.
    /// </summary>
    public NumberedPoint(double x, double y, double z) {
      store = new ObjectId();
      OriginX = x;
      OriginY = y;
      Z = z;
      angularOffset = new Angle2();
      angle = new Angle2();
      CreateHandles();
    }

    public NumberedPoint() : this(0.0, 0.0, 0.0) { }

    private readonly ObjectId store = new ObjectId();

    public NumberedPoint(Persistence2.IValueStore properties, string prefix) {
      angularOffset = new Angle2();
      angle = new Angle2();
      ReadState(properties, prefix);
      CreateHandles();
    }

    public override string Label {
      get { return string.Format(Strings.DefaultNameReceiverX, number); }
      set { throw new Exception("The method or operation is not implemented."); }
    }

    public bool IsAttached => Model != null;
    /// <summary>
    /// A free receiver, or one on an area that is still valid (areas beyond their zone's depth are not), is shown.
    /// </summary>
    public bool IsVisible => Model == null || Model.IsValid;
    public AudienceZone Zone => Model != null ? ((IInteractiveItem)Model).Display as AudienceZone : null;

    public IShapeModel Model {
      get {
        return model;
      }
      set {
        // The old model is unhooked first, so it no longer lists this point or notifies it.
        if (Model != null) {
          Model.RemoveReceiver(this);
          Model.Changed -= OnZoneChanged;
        }

        // The plane position is read in the old coordinates and reapplied after the swap, which
        // re-expresses it in the new zone and clamps it there. Detaching with null instead writes
        // that point into freeX/freeY.
        PointF position = Position;
        model = value;
        Position = position;
        if (Model != null) {
          Model.AddReceiver(this);
          Model.Changed += OnZoneChanged;
        }
      }
    }

    public bool KeepFree {
      // The flag only reads true on a free point, and setting it while attached stores false.
      get { return keepFree && !IsAttached; }
      set { keepFree = value && !IsAttached; }
    }

    public override double OriginX {
      get {
        if (Model != null) {
          return ComputeX(Model.StartDistance, ((IInteractiveItem)Model).Display as AudienceZone);
        }

        return freeX;
      }
      set {
        if (Model != null) {
          SetFromPosition(value, OriginY, Model.StartDistance, Zone);
        } else {
          // Because OriginX returns freeX on a free point, this amounts to freeX = value.
          freeX += value - OriginX;
        }
      }
    }

    public override double OriginY {
      get {
        if (Model != null) {
          return ComputeY(Model.StartDistance, Zone);
        }

        return freeY;
      }
      set {
        if (Model != null) {
          SetFromPosition(OriginX, value, Model.StartDistance, Zone);
        } else {
          freeY += value - OriginY;
        }
      }
    }

    public double Z {
      get {
        if (Model != null) {
          // Interpolates height linearly over the zone depth and adds Area. Example: heights 1 to
          // 3, distances 10 to 20, Depth 5 and Area 0.5 give 1 + 5*2/10 + 0.5 = 2.5. A zero-length
          // zone with Depth 0 gives 0/0 = NaN, which is reported as 0.
          double height = Model.StartHeight + (Depth * (Model.EndHeight - Model.StartHeight)) / (Model.EndDistance - Model.StartDistance) + Model.Area;
          if (!double.IsNaN(height)) {
            return height;
          }
          return 0.0;
        }

        return freeZ;
      }
      // Writes only freeZ, so the setter has no visible effect while a model is attached.
      set { freeZ = value; }
    }

    public PointF Position {
      get { return new PointF((float)OriginX, (float)OriginY); }
      set {
        if (Model != null) {
          SetFromPosition(value.X, value.Y, Model.StartDistance, Zone);
          return;
        }

        OriginX = value.X;
        OriginY = value.Y;
      }
    }

    public override double Width {
      get { return OriginX; }
      set { OriginX = value; }
    }

    public override double Height {
      get { return Z; }
      set { Z = value; }
    }

    public override Angle2 Angle => angle;
    public override ObjectId Store => store;

    internal int Number {
      get { return number; }
      set { number = value; }
    }

    private double Depth {
      get { return depth; }
      set {
        if (Model != null) {
          // Clamps depth to [0, EndDistance - StartDistance]. Lateral is then reassigned because a
          // trapezoid's width, and so its lateral bounds, depend on depth. When no model is
          // attached the value is ignored.
          depth = Math.Max(0.0, Math.Min(Model.EndDistance - Model.StartDistance, value));
          Lateral  = lateral;
        }
      }
    }

    private double Lateral {
      get { return lateral; }
      set {
        double min = double.NaN;
        double max = double.NaN;
        double distance = double.NaN;
        AudienceZone   zone = null;
        if (Model != null) {
          zone = (AudienceZone)((IInteractiveItem)Model).Display;
          // Lateral bounds use the absolute distance from the zone origin, StartDistance + Depth,
          // not the depth alone.
          distance = Model.StartDistance + Depth;
        }

        // Each zone is tested in turn, so a zone matching an earlier test never reaches a later
        // one. If no test matches, min and max stay NaN and lateral is left unchanged.
        if (zone is RectangleShape) {
          min = -((RectangleShape)zone).RectWidth / 2.0;
          max = ((RectangleShape)zone).RectWidth / 2.0;
        } else if (zone is RightTrapezoid) {
          RightTrapezoid trapezoid = (RightTrapezoid)zone;
          // One side of a right trapezoid stays fixed at the corner diagonal. The other side moves
          // with the width interpolated from FrontEdge to BackEdge over Thickness.
          double dx = trapezoid.Width - trapezoid.CornerX;
          double dy = trapezoid.Height - trapezoid.CornerY;
          double diagonal = Math.Sqrt(dx * dx + dy * dy);
          if (trapezoid.RightAngleLeft) {
            min = -diagonal;
            max = trapezoid.FrontEdge + (distance * (trapezoid.BackEdge - trapezoid.FrontEdge)) / trapezoid.Thickness - diagonal;
          } else {
            min = diagonal - trapezoid.FrontEdge - (distance * (trapezoid.BackEdge - trapezoid.FrontEdge)) / trapezoid.Thickness;
            max = diagonal;
          }
        } else if (zone is TrapezoidShape) {
          var shape = (TrapezoidShape)zone;
          // Symmetric bounds at half the interpolated width. Example: FrontEdge 10, BackEdge 20,
          // Thickness 10 and distance 5 give a width of 15, so the bounds are ±7.5 and a value of
          // 9 is clamped to 7.5.
          min = -(shape.FrontEdge + (distance * (shape.BackEdge - shape.FrontEdge)) / shape.Thickness) / 2.0;
          max = (shape.FrontEdge + (distance * (shape.BackEdge - shape.FrontEdge)) / shape.Thickness) / 2.0;
        }

        if (!double.IsNaN(min) && !double.IsNaN(max)) {
          lateral = Math.Max(min, Math.Min(max, value));
        }
      }
    }

    private double AngularOffset {
      get {
        // Creates the angle lazily if it is missing, so the getter never dereferences null.
        if (angularOffset == null) {
          angularOffset = new Angle2();
        }

        return angularOffset.Degrees;
      }
      set {
        ArcZone arc = Zone as ArcZone;
        if (arc != null) {
          var offset = new Angle2(value);
          // Only arc zones accept an offset, clamped to half the sweep on either side. Example: a
          // sweep of 90° turns 60 into 45.
          angularOffset.Degrees = Math.Max(-arc.SweepAngle.Degrees / 2.0, Math.Min(arc.SweepAngle.Degrees / 2.0, offset.Degrees));
        }
      }
    }

    public event Action<object, ProjectChangeRecord> Changed;

    public event Action<object, ItemHolder> Dragged;

    public override string ToString() {
      return Label;
    }

    /// <summary>
    /// Orders points by ascending number and fits a Comparison delegate for List.Sort.
    /// </summary>
    public static int Compare(NumberedPoint first, NumberedPoint second) {
      if (first.number > second.number) {
        return 1;
      }

      if (first.number < second.number) {
        return -1;
      }

      return 0;
    }

    public override void ApplyDrag(PointF position, PointF direction, PointConstraint constraint, bool snap) {
      // A drag always resets Z to 0. The angle points from the direction point toward the new
      // position.
      Position = position;
      Z = 0.0;
      if (angle == null) {
        angle = new Angle2(position.Y - direction.Y, position.X - direction.X);
      } else {
        angle.Radians = global::Geometry.GeometryMath.PositiveAngle(position.X - direction.X, position.Y - direction.Y);
      }
    }

    public override void ReadState(Persistence2.IValueStore properties, string prefix) {
      base.ReadState(properties, prefix);
      // Reads the keys WriteState writes, with Number defaulting to 1. The position is set through
      // the properties, so it is re-projected if a model is already attached.
      number  = properties.GetValue(prefix + ".Number", 1);
      OriginX  = properties.GetValue(prefix + ".PositionX", 0.0);
      OriginY  = properties.GetValue(prefix + ".PositionY", 0.0);
      Z = properties.GetValue(prefix + ".PositionZ", 0.0);
      Angle.Degrees = properties.GetValue(prefix + ".Angle", 0.0);
      // KeepFree is read last, and reading it while attached yields false.
      KeepFree      = properties.GetValue(prefix + ".KeepFree", false);
    }

    public override void WriteState(Persistence2.IValueStore properties, string prefix) {
      base.WriteState(properties, prefix);
      properties.SetValue(prefix + ".Number", number);
      properties.SetValue(prefix + ".PositionX", OriginX);
      properties.SetValue(prefix + ".PositionY", OriginY);
      properties.SetValue(prefix + ".PositionZ", Z);
      properties.SetValue(prefix + ".Angle", Angle.Degrees);
      properties.SetValue(prefix + ".KeepFree", KeepFree);
    }

    public void RaiseChanged(object sender, Scope scope, ProjectChangedStage stage) {
      // Nothing is raised, including the integer-scope overload, unless Changed has subscribers.
      if (Changed != null) {
        Changed(sender, new ProjectChangeRecord(sender, scope, stage));
        RaiseChanged(sender, (int)scope, stage);
      }
    }

    public void MeasureBounds(RectangleF bounds) {
      // bounds is a copy of the caller's struct. It grows by 10% on each side, so a width of 100
      // at X 0 becomes 120 at X -10.
      bounds.X -= bounds.Width * 0.1f;
      bounds.Width *= 1.2f;
      bounds.Y -= bounds.Height * 0.1f;
      bounds.Height *= 1.2f;
      var graphicsPath = new GraphicsPath();
      // Casts a 10000-unit ray along Angle and measures the distance to the last point of the
      // adjusted path, with a floor of 10. The second ray does the same in the opposite direction.
      graphicsPath.AddLine((float)OriginX, (float)OriginY, (float)OriginX + 10000f * (float)Angle.Cosine, (float)OriginY + 10000f * (float)Angle.Sine);
      GraphicsPath adjustedPath = Geometry.AdjustPathEndpoints(graphicsPath, bounds, false);
      PointF lastPoint = adjustedPath.GetLastPoint();
      adjustedPath.Dispose();
      graphicsPath.Dispose();
      double forwardX = lastPoint.X - OriginX;
      double forwardY = lastPoint.Y - OriginY;
      forwardReach = Math.Max(10.0, Math.Sqrt(forwardX * forwardX + forwardY * forwardY));
      var graphicsPath2 = new GraphicsPath();
      graphicsPath2.AddLine((float)OriginX, (float)OriginY, (float)OriginX - 10000f * (float)Angle.Cosine, (float)OriginY - 10000f * (float)Angle.Sine);
      GraphicsPath adjustedPath2 = Geometry.AdjustPathEndpoints(graphicsPath2, bounds, false);
      PointF   lastPoint2 = adjustedPath2.GetLastPoint();
      adjustedPath2.Dispose();
      graphicsPath2.Dispose();
      double backwardX = lastPoint2.X - OriginX;
      double backwardY = lastPoint2.Y - OriginY;
      backwardReach = Math.Max(10.0, Math.Sqrt(backwardX * backwardX + backwardY * backwardY));
    }

    public double GetHalfSpan() {
      // Half the difference of the two reaches. Example: 50 forward and 30 backward give 10, the
      // offset of the span's middle from the point along the angle.
      return (forwardReach - backwardReach) / 2.0;
    }

    public bool RaiseDragged(object sender, ItemHolder holder) {
      if (Dragged != null) {
        Dragged(sender, holder);
        return true;
      }

      return false;
    }

    public override GraphicsPath BuildPath() {
      return new GraphicsPath();
    }

    public List<GraphicsPath> CreateCross(double size) {
      var paths = new List<GraphicsPath>();
      var graphicsPath = new GraphicsPath();
      // The two diagonals of a square of side size centred on the point.
      graphicsPath.AddLine((float)(OriginX - size / 2.0), (float)(OriginY - size / 2.0), (float)(OriginX + size / 2.0),
        (float)(OriginY + size / 2.0));
      var graphicsPath2 = new GraphicsPath();
      graphicsPath2.AddLine((float)(OriginX - size / 2.0), (float)(OriginY + size / 2.0), (float)(OriginX + size / 2.0),
        (float)(OriginY - size / 2.0));
      paths.Add(graphicsPath);
      paths.Add(graphicsPath2);
      return paths;
    }

    public GraphicsPath CreateCircle(double radius) {
      var graphicsPath = new GraphicsPath();
      graphicsPath.AddEllipse((float)(OriginX - radius), (float)(OriginY - radius), (float)radius * 2f, (float)radius * 2f);
      return graphicsPath;
    }

    public GraphicsPath CreateLabelPath(double size, double fontSize) {
      // Numbers with two or more digits get a font 25% smaller.
      if (number > 9) {
        fontSize *= 0.75;
      }

      var graphicsPath = new GraphicsPath();
      using (var fontFamily = new FontFamily("Microsoft Sans Serif")) {
        graphicsPath.AddString(number.ToString(), fontFamily, 1, (float)fontSize, default(PointF),
          StringFormat.GenericDefault);
      }
      // Mirrors the glyphs in Y so the text reads upright in a y-up drawing space.
      var matrix = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
      graphicsPath.Transform(matrix);
      matrix.Dispose();
      RectangleF bounds = graphicsPath.GetBounds();
      var matrix2 = new Matrix();
      // Centres the text horizontally on OriginX and puts its vertical centre at OriginY + 3.5 *
      // size.
      matrix2.Translate((float)(OriginX - (bounds.Left + bounds.Width / 2f)),
        (float)(OriginY + (-bounds.Bottom + bounds.Height / 2f) + size * 3.5));
      graphicsPath.Transform(matrix2);
      matrix2.Dispose();
      return graphicsPath;
    }

    public GraphicsPath CreateArrow(double size) {
      var graphicsPath = new GraphicsPath();
      // Closed outline with its tip on the point that widens to 3*size at height 2.6*size and ends
      // at 2*size wide at 6*size.
      graphicsPath.AddLine(Position, new PointF((float)(OriginX + 1.5 * size), (float)(OriginY + 2.6 * size)));
      graphicsPath.AddLine((float)(OriginX + 1.5 * size), (float)(OriginY + 2.6 * size), (float)(OriginX + 1.0 * size),
        (float)(OriginY + 6.0 * size));
      graphicsPath.AddLine((float)(OriginX + 1.0 * size), (float)(OriginY + 6.0 * size), (float)(OriginX - 1.0 * size),
        (float)(OriginY + 6.0 * size));
      graphicsPath.AddLine((float)(OriginX - 1.0 * size), (float)(OriginY + 6.0 * size), (float)(OriginX - 1.5 * size),
        (float)(OriginY + 2.6 * size));
      graphicsPath.CloseFigure();
      return graphicsPath;
    }

    public GraphicsPath CreateLeader(RectangleF bounds) {
      // Width + height is never shorter than the diagonal of bounds, so the ray cast backward from
      // the point reaches the edge of bounds from inside.
      float length = bounds.Width + bounds.Height;
      var  graphicsPath = new GraphicsPath();
      graphicsPath.AddLine(Position, new PointF((float)(OriginX - length * angle.Cosine), (float)(OriginY - length * angle.Sine)));
      GraphicsPath graphicsPath2 = Geometry.AdjustPathEndpoints(graphicsPath, bounds, true);
      // Side effect: the endpoint handle moves to the end of the adjusted leader. CreateHandles
      // must already have run.
      endpoint.X = graphicsPath2.GetLastPoint().X;
      endpoint.Y = graphicsPath2.GetLastPoint().Y;
      return graphicsPath2;
    }

    public override List<GraphicsPath> BuildPaths(double scale, double size, Angle2 rotation) {
      return new List<GraphicsPath>();
    }

    public override List<DraggableHandle> GetHandles() {
      var handles = new List<DraggableHandle>();
      // The handles are re-centred on the current position before they are handed out.
      SyncHandles();
      handles.Add(Anchor);
      handles.Add(endpoint);
      return handles;
    }

    public override object SaveState() {
      // The snapshot is a free point that carries position, Z, angle and number, but no model and
      // no KeepFree.
      var copy = new NumberedPoint(OriginX, OriginY, Z);
      copy.Angle.Degrees = Angle.Degrees;
      copy.Number      = Number;
      return copy;
    }

    protected override void ApplyResize(object handle, double x, double y, bool snap, PointConstraint constraint) {
      // When a drag ends, it is handled as a final drag stage.
      OnDragStage(handle, x, y, snap, constraint, ProjectChangedStage.FinishedDragging);
    }

    protected virtual void OnDragStage(object handle, double x, double y, bool snap, PointConstraint constraint,
      ProjectChangedStage stage) {
      if (Anchor.Equals(handle)) {
        Position = new PointF((float)x, (float)y);
        // Snaps the moved anchor using its own position as the only candidate point and no
        // segments.
        Position = PointConstraint.ApplySnap(Position, constraint, new PointF[1] { Position }, new Segment[0], Alignment2.Bottom);
        return;
      }

      if (!endpoint.Equals(handle)) {
        return;
      }

      // Points the angle from the dragged handle toward the point. The constraint correction is
      // measured on the segment from the point to the endpoint handle's current spot. Handles
      // other than Anchor and endpoint are ignored.
      angle.Radians = global::Geometry.GeometryMath.PositiveAngle(OriginX - x, OriginY - y);
      angle.Radians += PointConstraint.MeasureVector(constraint,
        new[] {
          new Segment(Position, new PointF((float)((DraggableHandle)endpoint).X, (float)((DraggableHandle)endpoint).Y))
        }, Alignment2.Bottom).Radians;
    }

    protected virtual void SyncHandles() {
      Anchor.X = OriginX;
      Anchor.Y = OriginY;
      endpoint.CenterX = OriginX;
      endpoint.CenterY = OriginY;
      endpoint.snapEnabled = false;
    }

    private void CreateHandles() {
      Anchor = new DraggableHandle(this, false);
      Anchor.snapEnabled = false;
      // Both handles send moves to OnDragStage and drag ends to ApplyResize. Each constructor
      // calls this last.
      Anchor.Moved += OnDragStage;
      Anchor.DragEnded += ApplyResize;
      endpoint = new PolygonHandle(this, false);
      endpoint.Moved += OnDragStage;
      endpoint.DragEnded += ApplyResize;
    }

    private double ComputeX(double start, AudienceZone zone) {
      if (!(zone is ArcZone)) {
        // Straight-edged zones rotate (start + Depth, Lateral) by Orientation about the zone's
        // Width/Height point. Example: at 90° this gives x = Width - Lateral. The zone must not be
        // null.
        return zone.Width + zone.Orientation.Cosine * (start + Depth) - zone.Orientation.Sine * Lateral;
      }

      // Arc zones use polar coordinates around PositionX/PositionY. An AnnulusSector adds its
      // DepthOffset to the radius.
      double radius = start + Depth + (zone is AnnulusSector ? ((AnnulusSector)zone).DepthOffset : 0.0);
      var  direction = new Angle2(zone.Orientation.Degrees + AngularOffset);
      return zone.PositionX + radius * direction.Cosine;
    }

    private double ComputeY(double start, AudienceZone zone) {
      if (!(zone is ArcZone)) {
        // Example at 90°: y = Height + start + Depth.
        return zone.Height + zone.Orientation.Sine * (start + Depth) + zone.Orientation.Cosine * Lateral;
      }

      double radius = start + Depth + (zone is AnnulusSector ? ((AnnulusSector)zone).DepthOffset : 0.0);
      var  direction = new Angle2(zone.Orientation.Degrees + AngularOffset);
      return zone.PositionY + radius * direction.Sine;
    }

    /// <summary>
    /// Inverse of ComputeX/ComputeY: the offset from the zone reference is split into parts along
    /// and across Orientation, then clamped by the Depth and Lateral setters.
    /// </summary>
    private void SetFromPosition(double x, double y, double start, AudienceZone zone) {
      if (!(zone is ArcZone)) {
        double dx = x - zone.Width;
        double dy = y - zone.Height;
        double heading = global::Geometry.GeometryMath.PositiveAngle(dx, dy);
        double distance = Math.Sqrt(dx * dx + dy * dy);
        var  relative = new Angle2(heading * global::Geometry.GeometryMath.RadiansToDegrees - zone.Orientation.Degrees);
        // Depth is set before Lateral so the lateral clamp uses the new distance.
        Depth = distance * relative.Cosine - start;
        Lateral  = distance * relative.Sine;
        return;
      }

      double arcX = x - zone.PositionX;
      double arcY = y - zone.PositionY;
      double bearing = global::Geometry.GeometryMath.RadiansToDegrees * global::Geometry.GeometryMath.PositiveAngle(arcX, arcY);
      double radius = Math.Sqrt(arcX * arcX + arcY * arcY);
      // Example: an offset of (0, 10) from the centre with Orientation 90° gives AngularOffset 0,
      // and with start 4 a Depth of 6.
      AngularOffset = bearing - zone.Orientation.Degrees;
      Depth = radius - start - (zone is AnnulusSector ? ((AnnulusSector)zone).DepthOffset : 0.0);
    }

    /// <summary>
    /// Only an area change that sets a flag above the two lowest bits re-places the point; a change
    /// with only those bits set, e.g. 0x0001, 0x0002 or 0x0003, leaves the point where it is.
    /// </summary>
    private void OnZoneChanged(object sender, AudienceAreaChangedEventArgs2 e) {
      if (((int)e.ChangeTypes | DragStages) != DragStages) {
        // The self-assignment reads the position and writes it back, which re-clamps the point
        // into the changed zone.
        Position = Position;
        RaiseChanged(sender, Scope.Everything, e.Stage);
      }
    }
  }
}
