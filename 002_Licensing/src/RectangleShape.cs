/*
 * Models a rotatable rectangle on a canvas and lets handles move, resize and rotate it. Every
 * corner, side and midpoint is computed from the centre, depth, width and Orientation, and each
 * coordinate setter only shifts the centre, so assigning a corner moves the whole rectangle
 * without resizing it; the drag code uses this to pin one corner or side after changing a size.
 * GetHandles creates the handles once and re-places them through SyncDragHandle on every call.
 * Each handle's Moved event runs HandleDragMove, which records the starting size, centre and
 * orientation and dispatches to one Drag method by sender. DragEnded runs ApplyResize, which
 * finishes the drag and clears that recorded state. The shape also supplies its outline, a line
 * clipped to it, two triangles for rendering, and Width and Depth values for persistence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using Persistence2;
using BRASATRA.Focus.Model;

namespace Licensing
{
    /// <summary>
    /// Rectangular audience zone. PositionX/PositionY is the centre, Scale is the depth along Orientation
    /// and RectWidth is the width across it. Every corner, edge and midpoint below is derived from
    /// these four values and Orientation.
    /// </summary>
    internal class RectangleShape : AudienceZone
    {
        /// <summary>
        /// Backing store for RectWidth. The constructor and InitializeDefaults write it directly,
        /// so their values skip the minimum-magnitude rule in the RectWidth setter.
        /// </summary>
        private double widthValue;
        /// <summary>
        /// The nine DraggableHandle fields stay null until the first GetHandles call creates them
        /// all in one pass; SyncDragHandle decides where each one sits.
        /// </summary>
        private DraggableHandle bodyHandle;
        private DraggableHandle leftEdgeHandle;
        private DraggableHandle bottomRightCornerHandle;
        private DraggableHandle bottomLeftCornerHandle;
        private DraggableHandle cornerHandle;
        private DraggableHandle topLeftCornerHandle;
        private DraggableHandle topRightCornerHandle;
        private DraggableHandle topEdgeHandle;
        private DraggableHandle bottomEdgeHandle;
        /// <summary>
        /// Its Direction stays half a turn from Orientation, except while a rotation drag shows a
        /// snapped preview.
        /// </summary>
        private RadialHandle rotationHandle;
        /// <summary>
        /// Width at the start of the current drag, NaN between drags. HandleDragMove fills it on
        /// the first move and ApplyResize resets it. ApplyResize checks whether it holds a number
        /// to tell that a drag actually began, and keep-ratio resizing divides by it and by
        /// initialDepth.
        /// </summary>
        private double initialWidth;
        private double initialDepth;
        /// <summary>
        /// Copy of the rotation handle's direction, taken on the first DragRotation move. While it
        /// is non-empty, SyncDragHandle leaves the handle's Direction alone, so the snapped preview
        /// survives re-syncs until ApplyResize clears it.
        /// </summary>
        private Angle2 flipState;
        /// <summary>
        /// Orientation at drag start, captured once per drag in HandleDragMove and cleared in
        /// ApplyResize.
        /// </summary>
        private Angle2 initialOrigin;
        /// <summary>
        /// Centre at drag start, NaN between drags; DragBody measures its axis lock against it.
        /// </summary>
        private double dragStartX;
        private double dragStartY;

        /// <summary>
        /// Default zone: centre (50, 0), depth 50, width 100, Orientation 0. The corners are then
        /// back-left (25, -50), back-right (25, 50), front-left (75, -50) and front-right (75, 50).
        /// </summary>
        public RectangleShape()
            : this(50d, 0d, 50d, 100d, new Angle2(0d))
        {
        }

        /// <summary>
        /// The per-drag fields start as NaN or as empty Angle2 values, the markers HandleDragMove
        /// looks for to capture fresh starting values. Depth goes through its clamping setter,
        /// while width is stored raw.
        /// </summary>
        public RectangleShape(double x, double y, double depth, double width, Angle2 rotation)
        {
            initialWidth = double.NaN;
            initialDepth = double.NaN;
            flipState = new Angle2();
            initialOrigin = new Angle2();
            dragStartX = double.NaN;
            dragStartY = double.NaN;
            Orientation = rotation;
            PositionX = x;
            PositionY = y;
            Scale = depth;
            widthValue = width;
        }

        /// <summary>
        /// Width across Orientation. The setter keeps the sign and raises the magnitude to at least
        /// 2: 1.5 becomes 2, -1 becomes -2 and 5 stays 5. 0 stays 0 because Math.Sign(0) is 0.
        /// </summary>
        public double RectWidth
        {
            get
            {
                return widthValue;
            }
            set
            {
                widthValue = Math.Sign(value) * Math.Max(2d, Math.Abs(value));
            }
        }

        /// <summary>
        /// Depth along Orientation. Assignments below 0.5 are raised to 0.5, so 0.2 becomes 0.5.
        /// </summary>
        public override double Scale
        {
            get
            {
                return base.Scale;
            }
            set
            {
                base.Scale = Math.Max(0.5, value);
            }
        }

        /// <summary>
        /// X of the back-left corner: half the depth back along Orientation plus half the width
        /// sideways, 50 - 25 + 0 = 25 in the default example. The setter shifts only PositionX by
        /// the difference, so the rectangle moves and keeps its size; every other corner and
        /// midpoint setter below works the same way on its own axis.
        /// </summary>
        public override double Angle2
        {
            get
            {
                return PositionX - Scale * Orientation.Cosine / 2d + RectWidth * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Angle2;
                PositionX = PositionX + delta;
            }
        }

        public override double Opacity
        {
            get
            {
                // Y of the back-left corner, 0 - 50 - 0 = -50 in the default example.
                return PositionY - RectWidth * Orientation.Cosine / 2d - Scale * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Opacity;
                PositionY = PositionY + delta;
            }
        }

        /// <summary>
        /// X of the back-right corner. Its width term has the opposite sign from Angle2's, giving
        /// 25 at rotation 0 in the example.
        /// </summary>
        public override double Margin
        {
            get
            {
                return PositionX - Scale * Orientation.Cosine / 2d - RectWidth * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Margin;
                PositionX = PositionX + delta;
            }
        }

        public override double Padding
        {
            get
            {
                // Y of the back-right corner, 0 + 50 - 0 = 50 in the example.
                return PositionY + RectWidth * Orientation.Cosine / 2d - Scale * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Padding;
                PositionY = PositionY + delta;
            }
        }

        /// <summary>
        /// Back midpoint X, the average of the two back corner X values. The width terms cancel, so
        /// a change to RectWidth leaves this point where it is: (25 + 25) / 2 = 25.
        /// </summary>
        public override double Width
        {
            get
            {
                return (Angle2 + Margin) / 2d;
            }
            set
            {
                double delta = value - Width;
                PositionX = PositionX + delta;
            }
        }

        public override double Height
        {
            get
            {
                // Back midpoint Y, (-50 + 50) / 2 = 0 in the example.
                return (Opacity + Padding) / 2d;
            }
            set
            {
                double delta = value - Height;
                PositionY = PositionY + delta;
            }
        }

        /// <summary>
        /// Front-left X: the front midpoint shifted by half the width sideways, 75 at rotation 0.
        /// </summary>
        public override double Stroke
        {
            get
            {
                return Width2 + RectWidth * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Stroke;
                PositionX = PositionX + delta;
            }
        }

        public override double Tilt
        {
            get
            {
                // Front-left Y, 0 - 50 = -50 in the example.
                return Height2 - RectWidth * Orientation.Cosine / 2d;
            }
            set
            {
                double delta = value - Tilt;
                PositionY = PositionY + delta;
            }
        }

        /// <summary>
        /// Front-right X, 75 in the example.
        /// </summary>
        public override double Depth
        {
            get
            {
                return Width2 - RectWidth * Orientation.Sine / 2d;
            }
            set
            {
                double delta = value - Depth;
                PositionX = PositionX + delta;
            }
        }

        public override double Weight
        {
            get
            {
                // Front-right Y, 0 + 50 = 50 in the example.
                return Height2 + RectWidth * Orientation.Cosine / 2d;
            }
            set
            {
                double delta = value - Weight;
                PositionY = PositionY + delta;
            }
        }

        public override double Width2
        {
            // Front midpoint: the centre moved half the depth along Orientation, 50 + 25 = 75 in the
            // example.
            get
            {
                return PositionX + Scale * Orientation.Cosine / 2d;
            }
            protected set
            {
                double delta = value - Width2;
                PositionX = PositionX + delta;
            }
        }

        public override double Height2
        {
            get
            {
                // Front midpoint Y: the centre plus half the depth times Orientation.Sine, 0 at
                // rotation 0.
                return PositionY + Scale * Orientation.Sine / 2d;
            }
            protected set
            {
                double delta = value - Height2;
                PositionY = PositionY + delta;
            }
        }

        /// <summary>
        /// Back-left corner as a PointF. Assigning it moves the rectangle so this corner lands on
        /// the point, which the resize code uses to hold a corner still after a size change. The
        /// float casts give up some precision compared with the double properties.
        /// </summary>
        public PointF BackLeft
        {
            get
            {
                return new PointF((float)Angle2, (float)Opacity);
            }
            set
            {
                Angle2 = value.X;
                Opacity = value.Y;
            }
        }

        public PointF BackRight
        {
            get
            {
                // Back-right corner; assigning it moves the rectangle the same way.
                return new PointF((float)Margin, (float)Padding);
            }
            set
            {
                Margin = value.X;
                Padding = value.Y;
            }
        }

        public PointF FrontLeft
        {
            get
            {
                // Front-left corner built from Stroke and Tilt.
                return new PointF((float)Stroke, (float)Tilt);
            }
            set
            {
                Stroke = value.X;
                Tilt = value.Y;
            }
        }

        public PointF FrontRight
        {
            get
            {
                // Front-right corner built from Depth and Weight.
                return new PointF((float)Depth, (float)Weight);
            }
            set
            {
                Depth = value.X;
                Weight = value.Y;
            }
        }

        /// <summary>
        /// Together the four sides form one loop: BackLeft to BackRight, BackRight to FrontRight,
        /// FrontRight to FrontLeft, then FrontLeft back to BackLeft.
        /// </summary>
        public Segment BackSide
        {
            get
            {
                return new Segment(BackLeft, BackRight);
            }
        }

        public Segment LeftSide
        {
            get
            {
                return new Segment(FrontLeft, BackLeft);
            }
        }

        public Segment RightSide
        {
            get
            {
                return new Segment(BackRight, FrontRight);
            }
        }

        public Segment FrontSide
        {
            get
            {
                return new Segment(FrontRight, FrontLeft);
            }
        }

        public PointF[] Corners
        {
            get
            {
                // Corners in the same loop order that BuildPath draws.
                return new PointF[] { BackLeft, BackRight, FrontRight, FrontLeft };
            }
        }

        protected override Segment[] Handles
        {
            get
            {
                // The four sides in loop order: back, right, front, left.
                return new Segment[] { BackSide, RightSide, FrontSide, LeftSide };
            }
        }

        internal DraggableHandle LeftEdgeHandle
        {
            get
            {
                // Null until GetHandles has run.
                return leftEdgeHandle;
            }
        }

        public override object SaveState()
        {
            // Orientation is cloned so that later rotations of this shape do not change the saved
            // snapshot.
            RectangleShape copy = new RectangleShape(PositionX, PositionY, Scale, RectWidth, Orientation.Copy());
            Geometry.Transform2(copy);
            return copy;
        }

        /// <summary>
        /// Appends this shape's ten handles to the list from GetDragHandles. Creation only checks
        /// bodyHandle, so every other handle field is expected to exist once bodyHandle does. All
        /// handles share HandleDragMove for moves and ApplyResize for drag ends, and both dispatch
        /// by sender.
        /// </summary>
        public override List<DraggableHandle> GetHandles()
        {
            List<DraggableHandle> handles = GetDragHandles();
            if (bodyHandle == null)
            {
                // The body handle starts in RunState.Running with snapping off; the other handles
                // start Idle.
                bodyHandle = new DraggableHandle(0d, 0d, RunState.Running, (ICanvasItem)this, false);
                bodyHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                bodyHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                bodyHandle.snapEnabled = false;
                topEdgeHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                topEdgeHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                topEdgeHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                leftEdgeHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                leftEdgeHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                leftEdgeHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                bottomEdgeHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                bottomEdgeHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                bottomEdgeHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                cornerHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                cornerHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                cornerHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                topLeftCornerHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                topLeftCornerHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                topLeftCornerHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                topRightCornerHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                topRightCornerHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                topRightCornerHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                bottomRightCornerHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                bottomRightCornerHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                bottomRightCornerHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                bottomLeftCornerHandle = new DraggableHandle(0d, 0d, RunState.Idle, (ICanvasItem)this, false);
                bottomLeftCornerHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                bottomLeftCornerHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
                // The rotation handle starts pointing half a turn from Orientation. DragRotation and
                // GetPath both rely on this 180-degree offset.
                rotationHandle = new RadialHandle(0d, 0d, 20d, new Angle2(Orientation.Degrees + global::Geometry.Angle2.StraightAngle.Degrees), 1d, this, false);
                rotationHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                rotationHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
            }

            // Handles are re-placed on every call, so they follow any change made since the last
            // call. This also replaces the rotation handle's creation distance of 20 with 15.
            SyncDragHandle();
            handles.Add(bodyHandle);
            handles.Add(topEdgeHandle);
            handles.Add(leftEdgeHandle);
            handles.Add(bottomEdgeHandle);
            handles.Add(cornerHandle);
            handles.Add(topLeftCornerHandle);
            handles.Add(topRightCornerHandle);
            handles.Add(bottomRightCornerHandle);
            handles.Add(bottomLeftCornerHandle);
            handles.Add(rotationHandle);
            return handles;
        }

        public override GraphicsPath BuildPath()
        {
            // One closed figure: three lines, and CloseFigure adds the fourth, from FrontLeft back
            // to BackLeft.
            GraphicsPath path = new GraphicsPath();
            path.AddLine(BackLeft, BackRight);
            path.AddLine(BackRight, FrontRight);
            path.AddLine(FrontRight, FrontLeft);
            path.CloseFigure();
            return path;
        }

        public override List<GraphicsPath> BuildPaths(double x, double y, Angle2 direction)
        {
            // Clips the line through (x, y) along direction to the rectangle by intersecting it
            // with each side. A NaN coordinate means no crossing. The index order is back side,
            // left side (BackLeft to FrontLeft), right side, front side.
            PointF[] crossings = new PointF[4];
            crossings[0] = Licensing.Geometry.IntersectSegmentLine(x, y, direction, Angle2, Opacity, Margin, Padding);
            crossings[1] = Licensing.Geometry.IntersectSegmentLine(x, y, direction, Angle2, Opacity, Stroke, Tilt);
            crossings[2] = Licensing.Geometry.IntersectSegmentLine(x, y, direction, Margin, Padding, Depth, Weight);
            crossings[3] = Licensing.Geometry.IntersectSegmentLine(x, y, direction, Stroke, Tilt, Depth, Weight);
            // first is the lowest index with a crossing and last is the highest one after it.
            // Crossings at 1 and 3 give first 1 and last 3. With three crossings, as when the line
            // passes through a corner, only the first and last by index are kept. A single
            // crossing leaves last at -1.
            int first = -1;
            int last = -1;
            List<GraphicsPath> paths;
            for (int i = 0; i < 4; i++)
            {
                if (!float.IsNaN(crossings[i].X) && !float.IsNaN(crossings[i].Y))
                {
                    if (first == -1)
                    {
                        first = i;
                    }
                    else
                    {
                        last = i;
                    }
                }
            }

            paths = new List<GraphicsPath>();
            // With fewer than two crossings the list comes back empty. Otherwise it holds one
            // path: a single line between the two crossings, each passed through
            // ProjectPointOnAxis.
            if (first != -1 && last != -1)
            {
                PointF start = Licensing.Geometry.ProjectPointOnAxis(crossings[first].X, crossings[first].Y, 0d, x, y, direction);
                PointF end = Licensing.Geometry.ProjectPointOnAxis(crossings[last].X, crossings[last].Y, 0d, x, y, direction);
                GraphicsPath path = new GraphicsPath();
                path.AddLine(start.X, start.Y, end.X, end.Y);
                paths.Add(path);
            }

            return paths;
        }

        public override string GetTypeName()
        {
            return "Rectangle";
        }

        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            // Stores RectWidth under prefix.Width and the depth under prefix.Depth after the base
            // values; ReadProfile reads the same two keys.
            base.WriteState(store, prefix);
            store.SetValue(prefix + ".Width", RectWidth);
            store.SetValue(prefix + ".Depth", Scale);
        }

        public override void ApplyDrag(PointF start, PointF end, PointConstraint constraint, bool snap)
        {
            // Builds the zone from a drag between start and end. BaseX and BaseY get the midpoint,
            // RectWidth the vertical extent (subject to its minimum of 2) and Thickness the
            // horizontal extent.
            BaseX = (start.X + end.X) / 2f;
            BaseY = (start.Y + end.Y) / 2f;
            RectWidth = (double)Math.Abs(start.Y - end.Y);
            Thickness = Math.Abs(start.X - end.X);
            // Both deltas have the same sign: a down-right or up-left drag. At Orientation 0
            // back-left has the smallest X and Y and front-right the largest, so start is pinned
            // to BackLeft for down-right and to FrontRight for up-left. Example: start (0, 0) and
            // end (10, 20) give width 20, and back-left is moved onto (0, 0).
            if (end.Y > start.Y && end.X > start.X || end.Y < start.Y && end.X < start.X)
            {
                // The PointConstraint.Evaluate corrections for the edges meeting at end are added
                // before the corner is pinned, so the pinned result already has the corrected
                // size.
                RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { new Segment(new PointF(start.X, end.Y), end) }, Alignment2.Left);
                Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { new Segment(end, new PointF(end.X, start.Y)) }, Alignment2.Left);
                if (end.Y > start.Y && end.X > start.X)
                {
                    BackLeft = start;
                    return;
                }

                FrontRight = start;
                return;
            }

            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { new Segment(end, new PointF(start.X, end.Y)) }, Alignment2.Left);
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { new Segment(new PointF(end.X, start.Y), end) }, Alignment2.Left);
            // Start has the largest X and smallest Y here, which at Orientation 0 is FrontLeft.
            // Every other case, including a zero delta on either axis, pins BackRight.
            if (end.Y > start.Y && end.X < start.X)
            {
                FrontLeft = start;
                return;
            }

            BackRight = start;
        }

        /// <summary>
        /// The GetArea methods offset the back corners along Orientation by the model's near distance
        /// (scale to rotation) or far distance (offset and depth methods).
        /// </summary>
        public override double GetAreaScale(IShapeModel model)
        {
            return Angle2 + model.StartDistance * Orientation.Cosine;
        }

        public override double GetAreaWidth(IShapeModel model)
        {
            return Opacity + model.StartDistance * Orientation.Sine;
        }

        public override double GetAreaHeight(IShapeModel model)
        {
            return Margin + model.StartDistance * Orientation.Cosine;
        }

        public override double GetAreaRotation(IShapeModel model)
        {
            return Padding + model.StartDistance * Orientation.Sine;
        }

        public override double GetAreaOffsetX(IShapeModel model)
        {
            return Angle2 + model.EndDistance * Orientation.Cosine;
        }

        public override double GetAreaOffsetY(IShapeModel model)
        {
            return Opacity + model.EndDistance * Orientation.Sine;
        }

        public override double GetAreaWeight(IShapeModel model)
        {
            return Margin + model.EndDistance * Orientation.Cosine;
        }

        public override double GetAreaDepth(IShapeModel model)
        {
            return Padding + model.EndDistance * Orientation.Sine;
        }

        public override double GetAreaMargin(IShapeModel model)
        {
            // These four average pairs of the model's own values, not this zone's: (model.Angle2 +
            // model.Margin) / 2, and so on.
            return (model.Angle2 + model.Margin) / 2d;
        }

        public override double GetAreaPadding(IShapeModel model)
        {
            return (model.Opacity + model.Padding) / 2d;
        }

        public override double GetAreaStroke(IShapeModel model)
        {
            return (model.Stroke + model.Depth) / 2d;
        }

        public override double GetAreaTilt(IShapeModel model)
        {
            return (model.Tilt + model.Weight) / 2d;
        }

        public override GraphicsPath GetPath(double value)
        {
            // GetHandles creates the rotation handle if it does not exist yet. The path then uses
            // the angle the handle shows minus the 180-degree offset. During a rotation drag this
            // is the snapped preview, because Orientation only changes when the drag finishes.
            // Example: a handle at Orientation + 90 gives Orientation - 90.
            if (rotationHandle == null)
            {
                GetHandles();
            }

            return BuildPath(new Angle2(rotationHandle.Direction.Degrees - 180d), value);
        }

        public override ICollection<CurveSegment> BuildRenderItems(IShapeModel model)
        {
            // Builds two triangles spanning the zone in (distance, lateral, height) space.
            // SelectMany yields the start distance at -W/2 and +W/2, then the end distance at -W/2
            // and +W/2. With width 100, StartDistance 10 and EndDistance 30 this gives (10, -50,
            // h1), (10, 50, h1), (30, -50, h2), (30, 50, h2).
            List<Point2D> profile = new List<Point2D>();
            profile.Add(new Point2D(model.StartDistance, model.StartHeight));
            profile.Add(new Point2D(model.EndDistance, model.EndHeight));
            List<double> widths = new List<double>();
            widths.Add(-RectWidth / 2d);
            widths.Add(RectWidth / 2d);
            IEnumerable<Point3D> points = profile.SelectMany(point => widths, (point, lateral) => new Point3D(point[0], lateral, point[1]));
            // The first CurveSegment takes points two to four and the second takes points one to
            // three. The two triangles share the diagonal from the start +W/2 point to the end
            // -W/2 point.
            return new List<CurveSegment>
            {
                new CurveSegment(points.Skip(1).Take(3)),
                new CurveSegment(points.Take(3))
            };
        }

        protected override void InitializeDefaults()
        {
            // After the base defaults, the width is set to 60 directly and the depth to 100
            // through its clamping setter.
            base.InitializeDefaults();
            widthValue = 60d;
            Scale = 100d;
        }

        protected override void ReadProfile(Persistence2.IValueStore store, string prefix)
        {
            // Reads width and depth from the keys WriteState writes, passing the current values as
            // defaults, and assigns both through their clamping setters.
            RectWidth = store.GetValue(prefix + ".Width", widthValue);
            Scale = store.GetValue(prefix + ".Depth", base.Scale);
        }

        protected override void SyncDragHandle()
        {
            // Places each handle from the current geometry and points it relative to Orientation.
            // This must run before handles are shown, since they are created at (0, 0).
            base.SyncDragHandle();
            // topEdgeHandle sits midway between back-left and front-left, leftEdgeHandle at the
            // front midpoint, bottomEdgeHandle midway between back-right and front-right, and
            // cornerHandle at the back midpoint. The four corner-named handles sit on BackLeft,
            // BackRight, FrontLeft and FrontRight, in that order.
            topEdgeHandle.X = (Angle2 + Stroke) / 2d;
            topEdgeHandle.Y = (Opacity + Tilt) / 2d;
            topEdgeHandle.angleSnap = true;
            topEdgeHandle.Rotation.Degrees = Orientation.Degrees - 90d;
            leftEdgeHandle.X = Width2;
            leftEdgeHandle.Y = Height2;
            leftEdgeHandle.angleSnap = true;
            leftEdgeHandle.Rotation.Degrees = Orientation.Degrees;
            bottomEdgeHandle.X = (Margin + Depth) / 2d;
            bottomEdgeHandle.Y = (Padding + Weight) / 2d;
            bottomEdgeHandle.angleSnap = true;
            bottomEdgeHandle.Rotation.Degrees = Orientation.Degrees + 90d;
            cornerHandle.X = Width;
            cornerHandle.Y = Height;
            cornerHandle.angleSnap = true;
            cornerHandle.Rotation.Degrees = Orientation.Degrees + 180d;
            topLeftCornerHandle.X = Angle2;
            topLeftCornerHandle.Y = Opacity;
            topLeftCornerHandle.angleSnap = true;
            topLeftCornerHandle.Rotation.Degrees = Orientation.Degrees - 135d;
            topRightCornerHandle.X = Margin;
            topRightCornerHandle.Y = Padding;
            topRightCornerHandle.angleSnap = true;
            topRightCornerHandle.Rotation.Degrees = Orientation.Degrees + 135d;
            bottomRightCornerHandle.X = Stroke;
            bottomRightCornerHandle.Y = Tilt;
            bottomRightCornerHandle.angleSnap = true;
            bottomRightCornerHandle.Rotation.Degrees = Orientation.Degrees - 45d;
            bottomLeftCornerHandle.X = Depth;
            bottomLeftCornerHandle.Y = Weight;
            bottomLeftCornerHandle.angleSnap = true;
            bottomLeftCornerHandle.Rotation.Degrees = Orientation.Degrees + 45d;
            bodyHandle.X = PositionX;
            bodyHandle.Y = PositionY;
            rotationHandle.AnchorX = BaseX;
            rotationHandle.AnchorY = BaseY;
            // During a rotation drag flipState is set, so Direction keeps the snapped preview
            // instead of jumping back to Orientation + 180.
            if (flipState.IsEmpty)
            {
                rotationHandle.Direction.Degrees = Orientation.Degrees + 180d;
            }

            rotationHandle.Distance = 15d;
        }

        protected override void ApplyResize(object sender, double x, double y, bool snap, PointConstraint constraint)
        {
            // A number in initialWidth means a drag move was seen. The end position then goes
            // through HandleDragMove once as a Drag step and once as FinishedDragging, with
            // Geometry.UpdateVisibility in between.
            if (!double.IsNaN(initialWidth))
            {
                HandleDragMove(sender, x, y, snap, constraint, ProjectChangedStage.Drag);
                Geometry.UpdateVisibility(this, false);
                HandleDragMove(sender, x, y, snap, constraint, ProjectChangedStage.FinishedDragging);
            }

            // All per-drag state returns to NaN or empty, and Layer to null, so the next drag
            // captures fresh starting values. Without this reset, keep-ratio and axis lock would
            // measure from an earlier drag.
            initialWidth = double.NaN;
            initialDepth = double.NaN;
            dragStartX = double.NaN;
            dragStartY = double.NaN;
            initialOrigin = new Angle2();
            flipState = new Angle2();
            Layer = null;
        }

        protected override void HandleDragMove(object sender, double x, double y, bool snap, PointConstraint constraint, ProjectChangedStage stage)
        {
            // Moves report ChangeInProgress; the finishing call reports None.
            AudienceZoneChangedTypes changeType = stage == ProjectChangedStage.FinishedDragging ? AudienceZoneChangedTypes.None : AudienceZoneChangedTypes.ChangeInProgress;
            if (sender == null)
            {
                return;
            }

            // Each starting value is captured only while it still holds its NaN or empty marker,
            // that is on the first move of a drag; later moves compare against these values.
            if (Layer == null)
            {
                Layer = Geometry.Transform(this);
            }

            if (double.IsNaN(dragStartX))
            {
                dragStartX = PositionX;
            }

            if (double.IsNaN(dragStartY))
            {
                dragStartY = PositionY;
            }

            if (double.IsNaN(initialWidth))
            {
                initialWidth = RectWidth;
            }

            if (double.IsNaN(initialDepth))
            {
                initialDepth = Scale;
            }

            if (initialOrigin.IsEmpty)
            {
                initialOrigin = Orientation.Copy();
            }

            // Dispatch by handle identity. Each Drag method reports its own change and returns;
            // senders that match none go to the base class.
            if (sender.Equals(bodyHandle))
            {
                DragBody(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(topEdgeHandle))
            {
                DragTopEdge(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(bottomEdgeHandle))
            {
                DragBottomEdge(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(leftEdgeHandle))
            {
                DragLeftEdge(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(cornerHandle))
            {
                DragCorner(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(topLeftCornerHandle))
            {
                DragTopLeftCorner(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(topRightCornerHandle))
            {
                DragTopRightCorner(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(bottomRightCornerHandle))
            {
                DragBottomRightCorner(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(bottomLeftCornerHandle))
            {
                DragBottomLeftCorner(x, y, snap, constraint, stage, changeType);
                return;
            }

            if (sender.Equals(rotationHandle))
            {
                DragRotation(x, y, stage, changeType);
                return;
            }

            base.HandleDragMove(sender, x, y, snap, constraint, stage);
            // Only the pivot handle, handled by the base class, also changes Orientation. The
            // rotation handle is then realigned and the change reported.
            if (sender != (object)RotationHandle)
            {
                return;
            }

            rotationHandle.Direction.Degrees = Orientation.Degrees + 180d;
            NotifyChanged(rotationHandle.ResolveTag(), AudienceZoneChangedTypes.All | changeType, ProjectChangedStage.ClickOnly);
        }

        private void DragRotation(double x, double y, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // Orientation changes only on FinishedDragging; earlier moves only turn the handle.
            if (flipState.IsEmpty)
            {
                flipState = rotationHandle.Direction.Copy();
            }

            // The pointer angle comes from the offset of (x, y) from BaseX and BaseY and is then
            // made relative to Orientation.
            double dx = x - BaseX;
            Angle2 pointer = new Angle2(y - BaseY, dx);
            pointer.Subtract(Orientation);
            // The pointer angle relative to Orientation is snapped to a multiple of 90 degrees, so
            // the zone only turns by quarter turns.
            Angle2 snapped = new Angle2(Math.Round(pointer.Degrees / 90d) * 90d);
            Angle2 previous = rotationHandle.Direction.Copy();
            rotationHandle.Direction.Degrees = Orientation.Degrees + snapped.Degrees;
            // Direction equals Orientation + snapped, so the test reduces to |180 - snapped| %
            // 180. A snapped value of 90 or -90 gives 90 and swaps depth and width; 0, 180 or -180
            // gives 0 and keeps them. Orientation then becomes Orientation + snapped - 180:
            // leaving the handle at its resting 180 changes nothing, and snapped 90 from
            // Orientation 0 gives -90.
            if (stage == ProjectChangedStage.FinishedDragging)
            {
                if (Math.Abs(Orientation.Degrees - rotationHandle.Direction.Degrees + 180d) % 180d > 45d)
                {
                    double depth = Scale;
                    Scale = RectWidth;
                    RectWidth = depth;
                }

                Orientation.Degrees = rotationHandle.Direction.Degrees - 180d;
                NotifyChanged(rotationHandle.ResolveTag(), AudienceZoneChangedTypes.All, stage);
                return;
            }

            // While dragging, a change is reported only when the snapped direction moved by more
            // than 0.001 degrees, so moves within one quarter do not notify.
            if (Math.Abs(previous.Degrees - rotationHandle.Direction.Degrees) > 0.001)
            {
                NotifyChanged(rotationHandle.ResolveTag(), AudienceZoneChangedTypes.All | changeType, ProjectChangedStage.ClickOnly);
            }
        }

        private void DragBottomLeftCorner(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // The handle sits on FrontRight, which is (Scale/2, RectWidth/2) in local coordinates,
            // and BackLeft stays fixed. The pointer's offset from that point is the growth: with
            // depth 50 and width 100, a pointer at local (35, 60) adds 10 to each.
            PointF anchor = BackLeft;
            PointF local = ToLocal(x, y);
            double depthDelta = local.X - 0.5 * Scale;
            double widthDelta = local.Y - 0.5 * RectWidth;
            Scale = Scale + depthDelta;
            RectWidth += widthDelta;
            BackLeft = anchor;
            // The corrections use the moving front and right sides. The anchor is re-pinned after
            // each size change, because resizing around the centre shifts every corner.
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { FrontSide }, Alignment2.Left);
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { RightSide }, Alignment2.Left);
            BackLeft = anchor;
            // Keep-ratio takes the larger of the two growth ratios and applies it to the other
            // size. Starting at depth 50 and width 100, a result of 60 by 110 gives ratios 1.2 and
            // 1.1, so the width becomes 120.
            if (keepRatio)
            {
                double depthRatio = Scale / initialDepth;
                double widthRatio = RectWidth / initialWidth;
                if (depthRatio > widthRatio)
                {
                    RectWidth = initialWidth * depthRatio;
                }
                else
                {
                    Scale = initialDepth * widthRatio;
                }
            }

            BackLeft = anchor;
            NotifyChanged(cornerHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragBottomRightCorner(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // Mirror of DragBottomLeftCorner. The handle sits on FrontLeft, local (Scale/2,
            // -RectWidth/2), so Y is negated; BackRight stays fixed and the front and left sides
            // take the corrections.
            PointF anchor = BackRight;
            PointF local = ToLocal(x, y);
            double depthDelta = local.X - 0.5 * Scale;
            double widthDelta = -local.Y - 0.5 * RectWidth;
            Scale = Scale + depthDelta;
            RectWidth += widthDelta;
            BackRight = anchor;
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { FrontSide }, Alignment2.Left);
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { LeftSide }, Alignment2.Left);
            BackRight = anchor;
            if (keepRatio)
            {
                double depthRatio = Scale / initialDepth;
                double widthRatio = RectWidth / initialWidth;
                if (depthRatio > widthRatio)
                {
                    RectWidth = initialWidth * depthRatio;
                }
                else
                {
                    Scale = initialDepth * widthRatio;
                }
            }

            BackRight = anchor;
            NotifyChanged(cornerHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragTopRightCorner(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // The handle sits on BackRight, local (-Scale/2, RectWidth/2). X is negated so that
            // moving backwards adds depth; FrontLeft stays fixed and the back and right sides take
            // the corrections.
            PointF anchor = FrontLeft;
            PointF local = ToLocal(x, y);
            double depthDelta = -local.X - 0.5 * Scale;
            double widthDelta = local.Y - 0.5 * RectWidth;
            Scale = Scale + depthDelta;
            RectWidth += widthDelta;
            FrontLeft = anchor;
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { BackSide }, Alignment2.Left);
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { RightSide }, Alignment2.Left);
            FrontLeft = anchor;
            if (keepRatio)
            {
                double depthRatio = Scale / initialDepth;
                double widthRatio = RectWidth / initialWidth;
                if (depthRatio > widthRatio)
                {
                    RectWidth = initialWidth * depthRatio;
                }
                else
                {
                    Scale = initialDepth * widthRatio;
                }
            }

            FrontLeft = anchor;
            NotifyChanged(cornerHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragTopLeftCorner(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // The handle sits on BackLeft, with both local axes negated. FrontRight stays fixed,
            // and the back and left sides take the corrections.
            PointF anchor = FrontRight;
            PointF local = ToLocal(x, y);
            double depthDelta = -local.X - 0.5 * Scale;
            double widthDelta = -local.Y - 0.5 * RectWidth;
            Scale = Scale + depthDelta;
            RectWidth += widthDelta;
            FrontRight = anchor;
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { BackSide }, Alignment2.Left);
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { LeftSide }, Alignment2.Left);
            FrontRight = anchor;
            if (keepRatio)
            {
                double depthRatio = Scale / initialDepth;
                double widthRatio = RectWidth / initialWidth;
                if (depthRatio > widthRatio)
                {
                    RectWidth = initialWidth * depthRatio;
                }
                else
                {
                    Scale = initialDepth * widthRatio;
                }
            }

            FrontRight = anchor;
            NotifyChanged(cornerHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragCorner(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // The back-midpoint handle changes depth only. A pointer beyond local -Scale/2 adds
            // depth, and front-left is re-pinned so only the back moves. Width afterwards changes
            // around the centre line, since the midpoints have no width term.
            double frontX = Stroke;
            double frontY = Tilt;
            PointF local = ToLocal(x, y);
            double depthDelta = -local.X - 0.5 * Scale;
            Scale = Scale + depthDelta;
            Stroke = frontX;
            Tilt = frontY;
            PointF anchor = FrontRight;
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { BackSide }, Alignment2.Left);
            FrontRight = anchor;
            if (keepRatio)
            {
                // Example: starting at depth 50 and width 100, a depth of 60 gives width 120;
                // without keep-ratio the width returns to 100.
                RectWidth = initialWidth * Scale / initialDepth;
            }
            else
            {
                RectWidth = initialWidth;
            }

            NotifyChanged(cornerHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragLeftEdge(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // Front-midpoint handle: like DragCorner, but back-left is pinned so the front moves.
            // With depth 50, a pointer at local X 35 gives depth 60, and the centre moves 5
            // forward along Orientation.
            double backX = Angle2;
            double backY = Opacity;
            PointF local = ToLocal(x, y);
            double depthDelta = local.X - 0.5 * Scale;
            Scale = Scale + depthDelta;
            Angle2 = backX;
            Opacity = backY;
            PointF anchor = BackRight;
            Scale = Scale + PointConstraint.Evaluate(constraint, new Segment[] { FrontSide }, Alignment2.Left);
            BackRight = anchor;
            if (keepRatio)
            {
                RectWidth = initialWidth * Scale / initialDepth;
            }
            else
            {
                RectWidth = initialWidth;
            }

            NotifyChanged(leftEdgeHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragBottomEdge(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // The handle midway between back-right and front-right changes width only; a pointer
            // beyond local +RectWidth/2 is the growth. The centre moves half of it across
            // Orientation, so the opposite side stays put. At Orientation 0 with width 100, a
            // local Y of 60 gives growth 10, centre Y + 5 and width 110, and the far side stays at
            // the old centre Y - 50.
            PointF anchor = BackLeft;
            PointF local = ToLocal(x, y);
            double widthDelta = local.Y - 0.5 * widthValue;
            double shiftX = -widthDelta * Orientation.Sine;
            double shiftY = widthDelta * Orientation.Cosine;
            PositionX = PositionX + 0.5 * shiftX;
            PositionY = PositionY + 0.5 * shiftY;
            RectWidth += widthDelta;
            // BackLeft is re-pinned after the correction, so the correction lands on the moving
            // side only.
            PointF snapped = BackLeft;
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { RightSide }, Alignment2.Left);
            BackLeft = snapped;
            // Depth follows width by the start ratio or returns to its start value. BackLeft is
            // then pinned to where it was before this move, because a depth change shifts it.
            if (keepRatio)
            {
                Scale = initialDepth * RectWidth / initialWidth;
            }
            else
            {
                Scale = initialDepth;
            }

            BackLeft = anchor;
            NotifyChanged(bottomEdgeHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragTopEdge(double x, double y, bool keepRatio, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // Mirror of DragBottomEdge for the handle midway between back-left and front-left. A
            // pointer beyond local -RectWidth/2 is the growth, and BackRight stays fixed.
            PointF anchor = BackRight;
            PointF local = ToLocal(x, y);
            double widthDelta = -(local.Y + 0.5 * widthValue);
            double shiftX = widthDelta * Orientation.Sine;
            double shiftY = -widthDelta * Orientation.Cosine;
            PositionX = PositionX + 0.5 * shiftX;
            PositionY = PositionY + 0.5 * shiftY;
            RectWidth += widthDelta;
            PointF snapped = BackRight;
            RectWidth += PointConstraint.Evaluate(constraint, new Segment[] { LeftSide }, Alignment2.Left);
            BackRight = snapped;
            if (keepRatio)
            {
                Scale = initialDepth * RectWidth / initialWidth;
            }
            else
            {
                Scale = initialDepth;
            }

            BackRight = anchor;
            NotifyChanged(topEdgeHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
        }

        private void DragBody(double x, double y, bool lockAxis, PointConstraint constraint, ProjectChangedStage stage, AudienceZoneChangedTypes changeType)
        {
            // Puts the centre on the pointer, then passes ReceptorPosition through
            // PointConstraint.ApplySnap with the four corners and four sides.
            PositionX = x;
            PositionY = y;
            ReceptorPosition = PointConstraint.ApplySnap(ReceptorPosition, constraint, new PointF[] { BackLeft, BackRight, FrontLeft, FrontRight }, new Segment[] { BackSide, RightSide, LeftSide, FrontSide }, Alignment2.Left);
            if (lockAxis)
            {
                // lockAxis rounds the move direction from the drag start to a multiple of 45
                // degrees. An odd multiple, negative ones included because -1 % 2 is -1, forces a
                // diagonal: from start (0, 0), pointer (10, 8) is 38.7 degrees, which rounds to 1,
                // so the result is (10, 10). An even multiple keeps only the larger axis: (10, 3)
                // gives (10, 0). Exactly 22.5 degrees rounds to 0 under Math.Round's default
                // rounding to even.
                if (Math.Round(Math.Atan2(PositionY - dragStartY, PositionX - dragStartX) / (Math.PI / 4d)) % 2d != 0d)
                {
                    PositionY = dragStartY + Math.Sign(PositionY - dragStartY) * Math.Max(Math.Abs(PositionY - dragStartY), Math.Abs(PositionX - dragStartX));
                    // After the line above, |dy| already equals the larger of the two values, so
                    // using the updated PositionY gives the same maximum.
                    PositionX = dragStartX + Math.Sign(PositionX - dragStartX) * Math.Max(Math.Abs(PositionY - dragStartY), Math.Abs(PositionX - dragStartX));
                }
                else if (Math.Abs(PositionX - dragStartX) > Math.Abs(PositionY - dragStartY))
                {
                    PositionY = dragStartY;
                }
                else
                {
                    PositionX = dragStartX;
                }
            }

            NotifyChanged(bodyHandle.ResolveTag(), AudienceZoneChangedTypes.Position | changeType, stage);
        }

        /// <summary>
        /// Turns a world point into zone coordinates around the centre, X along Orientation and Y
        /// across it. At rotation 0 this is just the offset from the centre.
        /// </summary>
        private PointF ToLocal(double x, double y)
        {
            double dx = x - PositionX;
            double dy = y - PositionY;
            // Example: at Orientation 90 degrees (Cosine 0, Sine 1), an offset of (0, 10) gives
            // along 10 and across 0.
            float along = (float)(dx * Orientation.Cosine + dy * Orientation.Sine);
            float across = (float)(-dx * Orientation.Sine + dy * Orientation.Cosine);
            return new PointF(along, across);
        }
    }
}
