/*
 * Models a straight segment in the window layout that users edit through drag handles and that
 * saves itself to a key-value store. The segment is held as two endpoint coordinates, and the
 * midpoint, delta, length and direction views are all derived from those four fields. Coordinate
 * changes do not recompute the cached direction angle; they flag it dirty, and the Direction
 * getter rebuilds it from the current deltas on the next read. CreateHandles must run before drags
 * are dispatched, because the drag handlers and UpdateHandles use the handle objects it creates.
 * Each drag callback either snaps the moved point or, if no point snap applied, snaps the
 * direction, then raises Changed and notifies the project.
 */
namespace WindowLayout {
    internal class DraggableLine : LayoutObject {
        private double startX;
        private double startY;
        private double endX;
        private double endY;
        private string label;
        private LayoutBitmapSide appearance;
        /// <summary>
        /// Cached angle of the segment, null until Direction is first read; coordinate setters mark
        /// it dirty instead of recomputing it.
        /// </summary>
        private global::Geometry.Angle direction;
        /// <summary>
        /// Marks the start of a rotation gesture. While it is dirty, a rotation drag records the
        /// handle angle into it and UpdateHandles re-aligns the handle with Direction;
        /// OnHandleDragFinished sets it dirty again.
        /// </summary>
        private global::Geometry.Angle lastRotationAngle;
        private DragHandle startHandle;
        private DragHandle endHandle;
        private RotationHandle rotationHandle;

        /// <summary>
        /// Writes the fields directly, so unlike the property setters it accepts coincident
        /// endpoints; the direction stays null until its first read.
        /// </summary>
        public DraggableLine(double x1, double y1, double x2, double y2, string text) {
            lastRotationAngle = new global::Geometry.Angle();
            startX = x1;
            endX = x2;
            startY = y1;
            endY = y2;
            Label = text;
            Appearance = new LayoutBitmapSide();
        }
        public DraggableLine(double x1, double y1, double x2, double y2) : this(x1, y1, x2, y2, BRASATRA.Focus.Strings.omsh) {
        }
        public DraggableLine(string text) : this(-5d, 0d, 5d, 0d, text) {
        }
        public DraggableLine() : this(BRASATRA.Focus.Strings.omsh) {
        }
        /// <summary>
        /// Appearance is created before Load because Load reads its settings into the existing
        /// Appearance object.
        /// </summary>
        public DraggableLine(Persistence2.IValueStore store, string prefix) {
            lastRotationAngle = new global::Geometry.Angle();
            Appearance = new LayoutBitmapSide();
            Load(store, prefix);
        }
        public LayoutBitmapSide Appearance {
            get {
                return appearance;
            }
            set {
                appearance = value;
            }
        }
        public override string Label {
            get {
                return label;
            }
            set {
                label = value;
            }
        }
        public double StartX {
            get {
                return startX;
            }
            set {
                // Each coordinate setter ignores a value that would put the start on the end,
                // which keeps the length non-zero and the direction defined. Example: with the end
                // at (5,0) and StartY 0, setting StartX to 5 is ignored.
                if (value == endX && startY == endY) {
                    return;
                }
                startX = value;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public double EndX {
            get {
                return endX;
            }
            set {
                if (value == startX && startY == endY) {
                    return;
                }
                endX = value;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public double StartY {
            get {
                return startY;
            }
            set {
                if (value == endY && startX == endX) {
                    return;
                }
                startY = value;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public double EndY {
            get {
                return endY;
            }
            set {
                if (value == startY && startX == endX) {
                    return;
                }
                endY = value;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        /// <summary>
        /// Written through EndX, so changing a delta moves only the end and leaves the start in
        /// place.
        /// </summary>
        private double DeltaX {
            get {
                return EndX - StartX;
            }
            set {
                EndX = StartX + value;
            }
        }
        private double DeltaY {
            get {
                return EndY - StartY;
            }
            set {
                EndY = StartY + value;
            }
        }
        public double MidX {
            get {
                return (StartX + EndX) / 2d;
            }
            set {
                // Moving the midpoint shifts both ends by the same amount. Example: ends (0,0) and
                // (4,0) with MidX set to 5 give a shift of 3, so the ends become (3,0) and (7,0).
                // The fields are written directly, so the coincidence guard is not involved.
                double shift = value - MidX;
                startX += shift;
                endX += shift;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public double MidY {
            get {
                return (StartY + EndY) / 2d;
            }
            set {
                double shift = value - MidY;
                startY += shift;
                endY += shift;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public double Length {
            get {
                return System.Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
            }
            set {
                // Scales both deltas about the start, so only the end moves; zero or negative
                // values are ignored. Example: (0,0)-(3,4) has length 5, and setting 10 gives
                // factor 2 and an end of (6,8).
                if (value > 0d) {
                    double factor = value / Length;
                    DeltaX *= factor;
                    DeltaY *= factor;
                }
            }
        }
        public global::Geometry.Angle Direction {
            get {
                // The first read builds the angle through the setter, which rewrites the deltas
                // from it at the same length and then stores it. Later reads refresh the radians
                // only when a coordinate change has marked the angle dirty.
                if (direction == null) {
                    Direction = new global::Geometry.Angle(DeltaY, DeltaX);
                } else if (direction.IsDirty) {
                    direction.Radians = global::Geometry.GeometryMath.Heading(DeltaX, DeltaY);
                }
                return direction;
            }
            set {
                // Keeps the start and the length and swings the end to the given angle, using cos
                // for x and sin for y. Example: start (0,0), length 2 and angle 90 degrees give an
                // end of (0,2). An existing cached angle is not replaced; the EndX and EndY
                // setters mark it dirty so it is recomputed.
                double length = Length;
                DeltaX = length * value.Cos;
                DeltaY = length * value.Sin;
                if (direction == null) {
                    direction = new global::Geometry.Angle(DeltaY, DeltaX);
                }
            }
        }
        public System.Drawing.PointF StartPoint {
            get {
                return new System.Drawing.PointF((float)startX, (float)startY);
            }
            set {
                // The float point is compared with the double fields before both coordinates are
                // assigned, so a point equal to the end is ignored, as in the single-coordinate
                // setters.
                if (value.X == endX && value.Y == endY) {
                    return;
                }
                startX = value.X;
                startY = value.Y;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public System.Drawing.PointF EndPoint {
            get {
                return new System.Drawing.PointF((float)endX, (float)endY);
            }
            set {
                if (value.X == startX && value.Y == startY) {
                    return;
                }
                endX = value.X;
                endY = value.Y;
                if (direction != null) {
                    direction.IsDirty = true;
                }
            }
        }
        public System.Drawing.PointF Midpoint {
            get {
                return new System.Drawing.PointF((float)MidX, (float)MidY);
            }
            set {
                MidX = value.X;
                MidY = value.Y;
            }
        }
        /// <summary>
        /// Built anew from the float endpoints on each read; the snapping calls below pass it as
        /// the line's own segment.
        /// </summary>
        public Persistence2.Segment Segment {
            get {
                return new Persistence2.Segment(StartPoint, EndPoint);
            }
        }
        /// <summary>
        /// The Base overrides send the layout base class to the midpoint and start setters, so
        /// moves made there get the same shifting and guard logic.
        /// </summary>
        public override double BaseMidX {
            get {
                return MidX;
            }
            set {
                MidX = value;
            }
        }
        public override double BaseMidY {
            get {
                return MidY;
            }
            set {
                MidY = value;
            }
        }
        public override double BaseStartX {
            get {
                return StartX;
            }
            set {
                StartX = value;
            }
        }
        public override double BaseStartY {
            get {
                return StartY;
            }
            set {
                StartY = value;
            }
        }
        public override global::Geometry.Angle Orientation {
            get {
                return Direction;
            }
        }
        public event LayoutObjectChangedHandler Changed;

        /// <summary>
        /// The path holds the single segment from start to end, in float precision.
        /// </summary>
        public override System.Drawing.Drawing2D.GraphicsPath ToPath() {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddLine((float)StartX, (float)StartY, (float)EndX, (float)EndY);
            return path;
        }
        public virtual System.Collections.Generic.IEnumerable<System.Drawing.Drawing2D.GraphicsPath> CreateOffsetPaths(double offset) {
            // Subtracting a quarter turn from Direction gives the perpendicular, so each returned
            // path is a tick 2 times offset long across one end. Example: direction 0 gives cos 0
            // and sin -1, and a start tick from (StartX, StartY + offset) to (StartX, StartY -
            // offset).
            double cos = System.Math.Cos(Direction.Radians - 1.5707963267948966);
            double sin = System.Math.Sin(Direction.Radians - 1.5707963267948966);
            System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> paths = new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
            System.Drawing.Drawing2D.GraphicsPath startPath = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath endPath = new System.Drawing.Drawing2D.GraphicsPath();
            startPath.AddLine((float)(StartX - offset * cos), (float)(StartY - offset * sin), (float)(StartX + offset * cos), (float)(StartY + offset * sin));
            endPath.AddLine((float)(EndX - offset * cos), (float)(EndY - offset * sin), (float)(EndX + offset * cos), (float)(EndY + offset * sin));
            paths.Add(startPath);
            paths.Add(endPath);
            return paths;
        }
        public override string ToString() {
            return Label;
        }
        /// <summary>
        /// Orders lines by label and, when labels are equal, by the text of their Id; the signature
        /// fits the Comparison delegate that List.Sort takes.
        /// </summary>
        public static int CompareLines(DraggableLine first, DraggableLine second) {
            int result = string.Compare(first.Label, second.Label);
            if (result == 0) {
                result = string.Compare(first.Id.ToString(), second.Id.ToString());
            }
            return result;
        }
        public System.Drawing.Drawing2D.GraphicsPath GetArrowPath(double size) {
            // Before CreateHandles has run there is no rotation handle, so an empty path is
            // returned.
            if (rotationHandle == null) {
                return new System.Drawing.Drawing2D.GraphicsPath();
            }
            // The arrow sits at the midpoint and points opposite the rotation handle, which is
            // along Direction once UpdateHandles has set the handle to Direction plus 180 degrees.
            return ArrowShapes.CreateArrow(new System.Drawing.PointF((float)MidX, (float)MidY), new global::Geometry.Angle(rotationHandle.Angle.Degrees - 180d), size);
        }
        public override System.Collections.Generic.List<DragHandle> CreateHandles() {
            System.Collections.Generic.List<DragHandle> handles = new System.Collections.Generic.List<DragHandle>();
            // The handles are created once, keyed on the centerHandle field, and all four send
            // their events to the same dispatcher. Later calls only refresh the handle positions
            // and return a new list holding the same handle objects.
            if (centerHandle == null) {
                centerHandle = new DragHandle(0d, 0d, HandleShape.Default, this, false);
                centerHandle.Dragged += new HandleDraggedHandler(OnHandleDragged);
                centerHandle.DragFinished += new HandleDragFinishedHandler(OnHandleDragFinished);
                centerHandle.Visible = false;
                startHandle = new DragHandle(0d, 0d, HandleShape.Default, this, false);
                startHandle.Dragged += new HandleDraggedHandler(OnHandleDragged);
                startHandle.DragFinished += new HandleDragFinishedHandler(OnHandleDragFinished);
                endHandle = new DragHandle(0d, 0d, HandleShape.Default, this, false);
                endHandle.Dragged += new HandleDraggedHandler(OnHandleDragged);
                endHandle.DragFinished += new HandleDragFinishedHandler(OnHandleDragFinished);
                rotationHandle = new RotationHandle(0d, 0d, 20d, Direction.Clone(), 1d, this, false);
                rotationHandle.Dragged += new HandleDraggedHandler(OnHandleDragged);
                rotationHandle.DragFinished += new HandleDragFinishedHandler(OnHandleDragFinished);
            }
            
            UpdateHandles();
            handles.Add(centerHandle);
            handles.Add(startHandle);
            handles.Add(endHandle);
            handles.Add(rotationHandle);
            
            return handles;
        }
        public bool IsNear(System.Drawing.PointF point, double scale, double tolerance) {
            // The distance is divided by scale before the comparison, so tolerance is in scaled
            // units. Example: a distance of 6 at scale 2 gives 3, which passes a tolerance of 4.
            return global::Geometry.GeometryMath.PointSegmentDistance(point, StartPoint, EndPoint) / scale < tolerance;
        }
        public override void UpdateFromDrag(System.Drawing.PointF start, System.Drawing.PointF end, SnapContext snap, bool isFirst) {
            // The start follows the drag origin directly; only the end is snapped.
            startX = (double)start.X;
            startY = (double)start.Y;
            if (direction != null) {
                direction.IsDirty = true;
            }
            System.Drawing.PointF snapped = SnapContext.Snap(end, snap, new System.Drawing.PointF[]{end}, new Persistence2.Segment[0], SnapMode.Default);
            EndX = (double)snapped.X;
            EndY = snapped.Y;
            // If no snap moved the end, the direction is snapped instead and the end is placed
            // along it at the unchanged length.
            if (snapped == end) {
                double length = Length;
                Direction.Set(SnapContext.SnapDirection(snap, new Persistence2.Segment[]{new Persistence2.Segment(start, snapped)}, SnapMode.Default));
                endX = startX + length * Direction.Cos;
                endY = startY + length * Direction.Sin;
            }
        }
        public virtual void OnChanged(object sender, ChangeKind kind, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            // Listeners of Changed are told first, then the project is notified with the change
            // kind cast to an int.
            if (Changed != null) {
                Changed(this, new LayoutObjectChangedEventArgs(sender, kind, stage));
            }
            NotifyProjectChanged(sender, (int)kind, stage);
        }
        public override object Clone() {
            // The copy carries only the coordinates and the label; Appearance, the handles and the
            // cached direction are new in the copy.
            return new DraggableLine(startX, startY, endX, endY, Label);
        }
        public override void Load(Persistence2.IValueStore store, string prefix) {
            base.Load(store, prefix);
            // Missing keys fall back to the same label and span as the parameterless constructor.
            Label = store.Get(string.Concat(prefix, ".Label"), BRASATRA.Focus.Strings.omsh);
            // Written to the fields directly, so the coincidence guard of the setters does not
            // compare with half-loaded values.
            startX = store.Get(string.Concat(prefix, ".X1"), -5d);
            startY = store.Get(string.Concat(prefix, ".Y1"), 0d);
            endX = store.Get(string.Concat(prefix, ".X2"), 5d);
            endY = store.Get(string.Concat(prefix, ".Y2"), 0d);
            // The cached angle no longer matches the loaded points, so it is marked for
            // recomputation.
            if (direction != null) {
                direction.IsDirty = true;
            }
            // Appearance keys nest under the line's prefix; for example, prefix Line3 gives
            // Line3.LayoutBitmapSide.
            Appearance.Load(store, string.Concat(prefix, ".LayoutBitmapSide"));
        }
        public override void Save(Persistence2.IValueStore store, string prefix) {
            base.Save(store, prefix);
            Appearance.Save(store, string.Concat(prefix, ".LayoutBitmapSide"));
            store.Set(string.Concat(prefix, ".Label"), Label);
            // The key names match the ones Load reads, so a saved line reloads with the same label
            // and coordinates.
            store.Set(string.Concat(prefix, ".X1"), startX);
            store.Set(string.Concat(prefix, ".Y1"), startY);
            store.Set(string.Concat(prefix, ".X2"), endX);
            store.Set(string.Concat(prefix, ".Y2"), endY);
        }
        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetDimensionPaths(double scale, double offset, global::Geometry.Angle angle) {
            // A line contributes no dimension paths.
            return new System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath>();
        }
        public override void SnapToAxis() {
            // Keeps the length and the midpoint and sets the direction to a quarter turn minus the
            // current one, which swaps the x and y parts of the delta. Example: for (0,0)-(4,0) at
            // direction 0, the end goes to (0,4), and restoring the midpoint (2,0) shifts the line
            // by (2,-2), giving (2,-2)-(2,2).
            double midX = BaseMidX;
            double midY = BaseMidY;
            double length = Length;
            double radians = global::Geometry.Angle.QuarterTurn.Radians - Orientation.Radians;
            endX = startX + length * System.Math.Cos(radians);
            endY = startY + length * System.Math.Sin(radians);
            // The end was written to the fields directly, so this midpoint restore, which goes
            // through MidX and MidY, is also what marks the cached direction dirty.
            BaseMidX = midX;
            BaseMidY = midY;
            OnChanged(null, ChangeKind.Geometry, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
        public override void FlipRotation() {
            double midX = BaseMidX;
            double midY = BaseMidY;
            double length = Length;
            // Negating the angle mirrors the line top to bottom about its midpoint. Example:
            // (0,0)-(4,4) becomes (0,4)-(4,0) after the midpoint restore.
            double radians = -Orientation.Radians;
            endX = startX + length * System.Math.Cos(radians);
            endY = startY + length * System.Math.Sin(radians);
            BaseMidX = midX;
            BaseMidY = midY;
            OnChanged(null, ChangeKind.Geometry, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
        public override void RotateLeft() {
            double midX = BaseMidX;
            double midY = BaseMidY;
            double length = Length;
            // Turns the line about its midpoint by one RotationStep towards larger angles;
            // RotateRight does the same with the step subtracted.
            double radians = Orientation.Radians + global::Geometry.Angle.RotationStep.Radians;
            endX = startX + length * System.Math.Cos(radians);
            endY = startY + length * System.Math.Sin(radians);
            BaseMidX = midX;
            BaseMidY = midY;
            OnChanged(null, ChangeKind.Geometry, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
        public override void RotateRight() {
            double midX = BaseMidX;
            double midY = BaseMidY;
            double length = Length;
            double radians = Orientation.Radians - global::Geometry.Angle.RotationStep.Radians;
            endX = startX + length * System.Math.Cos(radians);
            endY = startY + length * System.Math.Sin(radians);
            BaseMidX = midX;
            BaseMidY = midY;
            OnChanged(null, ChangeKind.Geometry, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
        protected virtual void UpdateHandles() {
            // Places the centre, start and end handles on the current geometry and centres the
            // rotation handle on the midpoint with radius 15.
            centerHandle.X = MidX;
            centerHandle.Y = MidY;
            startHandle.X = StartX;
            startHandle.Y = StartY;
            endHandle.X = EndX;
            endHandle.Y = EndY;
            rotationHandle.CenterX = MidX;
            rotationHandle.CenterY = MidY;
            rotationHandle.Radius = 15d;
            // The handle angle is reset to Direction plus 180 degrees only at the start of a
            // rotation gesture, so it is not snapped back while a rotation is in progress.
            if (lastRotationAngle.IsDirty) {
                rotationHandle.Angle.Degrees = Direction.Degrees + 180d;
            }
        }
        protected override void OnHandleDragFinished(object sender, double x, double y, bool isFirst, SnapContext snap) {
            // The final position goes through the normal dispatcher with the FinishedDragging
            // stage, and then lastRotationAngle is flagged so the next rotation gesture starts
            // fresh.
            OnHandleDragged(sender, x, y, isFirst, snap, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
            lastRotationAngle.IsDirty = true;
        }
        protected virtual void OnHandleDragged(object sender, double x, double y, bool isFirst, SnapContext snap, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            // Dispatches on which handle raised the event; a sender that is none of the four is
            // ignored.
            if (sender == (object)centerHandle) {
                OnCenterHandleDragged(sender, x, y, snap, stage);
            } else if (sender == (object)startHandle) {
                OnStartHandleDragged(sender, x, y, snap, stage);
            } else if (sender == (object)endHandle) {
                OnEndHandleDragged(sender, x, y, snap, stage);
            } else if (sender.Equals(rotationHandle)) {
                OnRotationHandleDragged(sender, x, y, stage);
            }
        }
        private void OnRotationHandleDragged(object sender, double x, double y, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            // At the start of a gesture the handle angle is recorded, so the finish can tell
            // whether anything changed.
            if (lastRotationAngle.IsDirty) {
                lastRotationAngle.Degrees = rotationHandle.Angle.Degrees;
            }
            double dx = x - MidX;
            double dy = y - MidY;
            // The pointer angle is taken relative to the line's perpendicular and rounded to a
            // multiple of 180 degrees, so the handle sits at Direction plus 90 or Direction plus
            // 270. Example: direction 0 with the pointer at 260 degrees gives 170, which rounds to
            // 180 and puts the handle at 270.
            global::Geometry.Angle pointer = new global::Geometry.Angle(dy, dx);
            pointer.Subtract(Direction);
            pointer.Subtract(global::Geometry.Angle.QuarterTurn);
            global::Geometry.Angle rounded = new global::Geometry.Angle(System.Math.Round(pointer.Degrees / 180d) * 180d);
            global::Geometry.Angle previous = rotationHandle.Angle.Clone();
            rotationHandle.Angle.Degrees = Direction.Degrees + global::Geometry.Angle.QuarterTurn.Degrees + rounded.Degrees;
            // The geometry changes only on finish. Direction becomes the handle angle plus 180, a
            // quarter turn from the old direction, the end is rebuilt at the same length and the
            // midpoint is restored. In the example, a handle at 270 gives a direction of 450, that
            // is 90 degrees.
            if (stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging) {
                double midX = MidX;
                double midY = MidY;
                double length = Length;
                Direction.Degrees = rotationHandle.Angle.Degrees + 180d;
                endX = startX + length * Direction.Cos;
                endY = startY + length * Direction.Sin;
                MidX = midX;
                MidY = midY;
                // On finish, a change is reported only if the handle ended away from the angle
                // recorded when the gesture began.
                if (System.Math.Abs(lastRotationAngle.Degrees - rotationHandle.Angle.Degrees) > 0.001) {
                    OnChanged(sender, ChangeKind.Geometry, stage);
                }
            } else {
                // During the drag, a ClickOnly change is sent only when the handle has switched
                // sides since the previous event.
                if (System.Math.Abs(previous.Degrees - rotationHandle.Angle.Degrees) > 0.001) {
                    OnChanged(sender, ChangeKind.Geometry, BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
                }
            }
        }
        private void OnEndHandleDragged(object sender, double x, double y, SnapContext snap, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            System.Drawing.PointF position = new System.Drawing.PointF((float)x, (float)y);
            // The end is snapped against its own position, with no segments.
            System.Drawing.PointF snapped = SnapContext.Snap(position, snap, new System.Drawing.PointF[]{position}, new Persistence2.Segment[0], SnapMode.Default);
            EndPoint = snapped;
            // When no point snap applied, the direction is snapped against the line's segment and
            // the end is placed at the same length from the start.
            if (snapped == position) {
                double length = Length;
                Direction.Set(SnapContext.SnapDirection(snap, new Persistence2.Segment[]{Segment}, SnapMode.Default));
                endX = startX + length * Direction.Cos;
                endY = startY + length * Direction.Sin;
            }
            OnChanged(sender, ChangeKind.Geometry, stage);
        }
        private void OnStartHandleDragged(object sender, double x, double y, SnapContext snap, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            System.Drawing.PointF position = new System.Drawing.PointF((float)x, (float)y);
            System.Drawing.PointF oldEnd = EndPoint;
            System.Drawing.PointF snapped = SnapContext.Snap(position, snap, new System.Drawing.PointF[]{position}, new Persistence2.Segment[0], SnapMode.Default);
            StartPoint = snapped;
            // When no point snap applied, the direction is snapped with the start held fixed, and
            // then the whole line is shifted so the end returns to where it was before the drag.
            // The net effect swings the start about the fixed end.
            if (snapped == position) {
                double length = Length;
                Direction.Set(SnapContext.SnapDirection(snap, new Persistence2.Segment[]{Segment}, SnapMode.Default));
                endX = startX + length * Direction.Cos;
                endY = startY + length * Direction.Sin;
                double shiftX = oldEnd.X - EndX;
                double shiftY = oldEnd.Y - EndY;
                StartX += shiftX;
                StartY += shiftY;
                EndX += shiftX;
                EndY += shiftY;
            }
            OnChanged(sender, ChangeKind.Geometry, stage);
        }
        private void OnCenterHandleDragged(object sender, double x, double y, SnapContext snap, BRASATRA.Focus.Model.ProjectChangedStage stage) {
            // The midpoint is first moved to the pointer and then snapped against the line's own
            // endpoints and segment, and the snapped point moves the whole line again.
            MidX = x;
            MidY = y;
            Midpoint = SnapContext.Snap(Midpoint, snap, new System.Drawing.PointF[]{StartPoint, EndPoint}, new Persistence2.Segment[]{Segment}, SnapMode.Default);
            OnChanged(sender, ChangeKind.Geometry, stage);
        }
    }
}
