/*
 * Models a rotatable rectangle on a diagram, kept as a center (X, Y), a Depth measured along
 * Rotation and a Width measured across it, with every corner and edge derived from those values
 * when read. Corner and edge setters only translate the shape, while resizing goes through the
 * clamping Depth and Width setters. Editing runs through GetHandles, which lazily creates the
 * handles and wires their Dragged and Dropped events to OnDragChanged and OnDragFinished.
 * OnDragChanged snapshots the starting size, position and rotation once per drag and dispatches to
 * one Drag method per handle, and OnDragFinished records the change and clears that snapshot. The
 * remaining members serve outline drawing, plane intersection, persistence and bounds-based
 * measurements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Persistence2;
using BRASATRA.Focus.Model;
using S4.Core;
using Geometry;

namespace Diagrams
{

    internal partial class RectangleShape : PositionedShape
    {
        /// <summary>
        /// Builds a shape centred at (50, 0) with Depth 50, Width 100 and a zero Direction.
        /// </summary>
        public RectangleShape()
            : this(50, 0, 50, 100, new Direction(0))
        {

        }

        /// <summary>
        /// Width is written straight to widthValue, so it skips the minimum-size clamp in the Width
        /// setter, while Depth goes through its clamping setter.
        /// </summary>
        public RectangleShape(double x, double y, double depth, double width, Direction rotation)
        {
            // NaN drag-start values and fresh Directions mean no drag is under way; OnDragChanged
            // fills them on the first drag event and OnDragFinished resets them.
            dragStartWidth = double.NaN;
            dragStartDepth = double.NaN;
            dragStartHandleDirection = new Direction();
            dragStartRotation = new Direction();
            dragStartX = double.NaN;
            dragStartY = double.NaN;
            Rotation = rotation;
            X = x;
            Y = y;
            Depth = depth;
            widthValue = width;
        }

        public double Width
        {
            get
            {
                return widthValue;
            }
            set
            {
                // Keeps the sign but lifts the magnitude to at least 2: 1 becomes 2, -1 becomes -2
                // and 5 stays 5, while 0 stays 0 because Math.Sign(0) is 0. A negative Width swaps
                // which side of the center the +Width/2 and -Width/2 corners fall on.
                widthValue = Math.Sign(value) * Math.Max(2, Math.Abs(value));
            }
        }

        public override double Depth
        {
            get
            {
                return base.Depth;
            }
            set
            {
                // Clamps to at least 0.5, so a zero or negative value becomes 0.5 instead of
                // flipping the shape the way Width can.
                base.Depth = Math.Max(0.5, value);
            }
        }

        public override double CornerOneX
        {
            get
            {
                // Corners are derived from the center; in ToLocal's frame CornerOne is at
                // (-Depth/2, -Width/2), CornerTwo at (-Depth/2, +Width/2), CornerThree at
                // (+Depth/2, -Width/2) and CornerFour at (+Depth/2, +Width/2). With Cos 1, Sin 0,
                // X 50, Y 0, Depth 50 and Width 100, CornerOne is (25, -50).
                return X - Depth * Rotation.Cos / 2 + Width * Rotation.Sin / 2;
            }
            set
            {
                // Like every corner and edge setter here, this moves the whole shape by the
                // difference between the new and the current coordinate, so the corner lands on
                // the value while Depth, Width and Rotation stay unchanged.
                double two = value - CornerOneX;
                X = X + two;
            }
        }

        public override double CornerOneY
        {
            get
            {
                return Y - Width * Rotation.Cos / 2 - Depth * Rotation.Sin / 2;
            }
            set
            {
                double two = value - CornerOneY;
                Y = Y + two;
            }
        }

        public override double CornerTwoX
        {
            get
            {
                return X - Depth * Rotation.Cos / 2 - Width * Rotation.Sin / 2;
            }
            set
            {
                double two = value - CornerTwoX;
                X = X + two;
            }
        }

        public override double CornerTwoY
        {
            get
            {
                return Y + Width * Rotation.Cos / 2 - Depth * Rotation.Sin / 2;
            }
            set
            {
                double two = value - CornerTwoY;
                Y = Y + two;
            }
        }

        public override double EdgeMidX
        {
            get
            {
                // Midpoint of the back edge between CornerOne and CornerTwo, where UpdateHandles
                // places the back-edge handle.
                return (CornerOneX + CornerTwoX) / 2;
            }
            set
            {
                double two = value - EdgeMidX;
                X = X + two;
            }
        }

        public override double EdgeMidY
        {
            get
            {
                return (CornerOneY + CornerTwoY) / 2;
            }
            set
            {
                double two = value - EdgeMidY;
                Y = Y + two;
            }
        }

        public override double CornerThreeX
        {
            get
            {
                return DepthEdgeX + Width * Rotation.Sin / 2;
            }
            set
            {
                double two = value - CornerThreeX;
                X = X + two;
            }
        }

        public override double CornerThreeY
        {
            get
            {
                return DepthEdgeY - Width * Rotation.Cos / 2;
            }
            set
            {
                double two = value - CornerThreeY;
                Y = Y + two;
            }
        }

        public override double CornerFourX
        {
            get
            {
                return DepthEdgeX - Width * Rotation.Sin / 2;
            }
            set
            {
                double two = value - CornerFourX;
                X = X + two;
            }
        }

        public override double CornerFourY
        {
            get
            {
                return DepthEdgeY + Width * Rotation.Cos / 2;
            }
            set
            {
                double two = value - CornerFourY;
                Y = Y + two;
            }
        }

        public override double DepthEdgeX
        {
            get
            {
                // Midpoint of the front edge, Depth/2 ahead of the center along Rotation; corners
                // three and four sit Width/2 to either side of it.
                return X + Depth * Rotation.Cos / 2;
            }
            protected set
            {
                double two = value - DepthEdgeX;
                X = X + two;
            }
        }

        public override double DepthEdgeY
        {
            get
            {
                return Y + Depth * Rotation.Sin / 2;
            }
            protected set
            {
                double two = value - DepthEdgeY;
                Y = Y + two;
            }
        }

        public PointF CornerOne
        {
            get
            {
                return new PointF((float)CornerOneX, (float)CornerOneY);
            }
            // Setting a corner point translates the shape so that corner lands on the point; the
            // Drag methods rely on this to pin an anchor corner after resizing about the center.
            set
            {
                CornerOneX = value.X;
                CornerOneY = value.Y;
            }
        }

        public PointF CornerTwo
        {
            get
            {
                return new PointF((float)CornerTwoX, (float)CornerTwoY);
            }
            set
            {
                CornerTwoX = value.X;
                CornerTwoY = value.Y;
            }
        }

        public PointF CornerThree
        {
            get
            {
                return new PointF((float)CornerThreeX, (float)CornerThreeY);
            }
            set
            {
                CornerThreeX = value.X;
                CornerThreeY = value.Y;
            }
        }

        public PointF CornerFour
        {
            get
            {
                return new PointF((float)CornerFourX, (float)CornerFourY);
            }
            set
            {
                CornerFourX = value.X;
                CornerFourY = value.Y;
            }
        }

        public LineSegment BackEdge
        {
            get
            {
                return new LineSegment(CornerOne, CornerTwo);
            }
        }

        public LineSegment TopEdge
        {
            get
            {
                return new LineSegment(CornerThree, CornerOne);
            }
        }

        public LineSegment BottomEdge
        {
            get
            {
                return new LineSegment(CornerTwo, CornerFour);
            }
        }

        public LineSegment FrontEdge
        {
            get
            {
                return new LineSegment(CornerFour, CornerThree);
            }
        }

        /// <summary>
        /// Listed in perimeter order; CornerOne and CornerFour are diagonal, so the walk is one,
        /// two, four, three.
        /// </summary>
        public PointF[] Corners
        {
            get
            {
                return new PointF[] { CornerOne, CornerTwo, CornerFour, CornerThree };
            }
        }

        protected override LineSegment[] Edges
        {
            get
            {
                // Follows the same walk as Corners: back, bottom (two to four), front, then top
                // (three to one).
                return new LineSegment[] { BackEdge, BottomEdge, FrontEdge, TopEdge };
            }
        }

        internal ControlHandle FrontHandle
        {
            get
            {
                // Null until GetHandles has run.
                return frontEdgeHandle;
            }
        }

        public override object Clone()
        {
            // The copy gets the same center, size and a cloned Rotation and is added to Collection
            // before being returned; it has no handles until its own GetHandles call.
            RectangleShape koppie = new RectangleShape(X, Y, Depth, Width, Rotation.Clone());
            Collection.Add(koppie);
            return koppie;
        }

        public override List<ControlHandle> GetHandles()
        {
            // Starts from the base handles and appends ten of its own in a fixed order. The
            // handles are created and wired only when centerHandle is still null, so later calls
            // reuse the same objects without adding duplicate event subscriptions.
            List<ControlHandle> list = GetBaseHandles();
            if (centerHandle == null)
            {
                centerHandle = new ControlHandle(0, 0, HandleStyle.Move, this, false);
                centerHandle.Dragged += OnDragChanged;
                centerHandle.Dropped += OnDragFinished;
                // The center handle is hidden, yet OnDragChanged still dispatches on it.
                centerHandle.Visible = false;
                leftEdgeHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                leftEdgeHandle.Dragged += OnDragChanged;
                leftEdgeHandle.Dropped += OnDragFinished;
                frontEdgeHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                frontEdgeHandle.Dragged += OnDragChanged;
                frontEdgeHandle.Dropped += OnDragFinished;
                rightEdgeHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                rightEdgeHandle.Dragged += OnDragChanged;
                rightEdgeHandle.Dropped += OnDragFinished;
                backEdgeHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                backEdgeHandle.Dragged += OnDragChanged;
                backEdgeHandle.Dropped += OnDragFinished;
                cornerOneHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                cornerOneHandle.Dragged += OnDragChanged;
                cornerOneHandle.Dropped += OnDragFinished;
                cornerTwoHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                cornerTwoHandle.Dragged += OnDragChanged;
                cornerTwoHandle.Dropped += OnDragFinished;
                cornerThreeHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                cornerThreeHandle.Dragged += OnDragChanged;
                cornerThreeHandle.Dropped += OnDragFinished;
                cornerFourHandle = new ControlHandle(0, 0, HandleStyle.Resize, this, false);
                cornerFourHandle.Dragged += OnDragChanged;
                cornerFourHandle.Dropped += OnDragFinished;
                // The starting direction is offset by Direction.Reference; UpdateHandles, called
                // right after, overwrites it with Rotation + 180 unless a rotation drag is under
                // way.
                rotateHandle = new RotateHandle(0, 0, 20, new Direction(Rotation.Degrees + Direction.Reference.Degrees), 1, this, false);
                rotateHandle.Dragged += OnDragChanged;
                rotateHandle.Dropped += OnDragFinished;
            }
            // Places every handle from the current geometry before the handles are returned.
            UpdateHandles();
            list.Add(centerHandle);
            list.Add(leftEdgeHandle);
            list.Add(frontEdgeHandle);
            list.Add(rightEdgeHandle);
            list.Add(backEdgeHandle);
            list.Add(cornerOneHandle);
            list.Add(cornerTwoHandle);
            list.Add(cornerThreeHandle);
            list.Add(cornerFourHandle);
            list.Add(rotateHandle);
            return list;
        }

        public override GraphicsPath GetOutlinePath()
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddLine(CornerOne, CornerTwo);
            graphicsPath.AddLine(CornerTwo, CornerFour);
            graphicsPath.AddLine(CornerFour, CornerThree);
            // The three lines trace CornerOne, CornerTwo, CornerFour and CornerThree; CloseFigure
            // adds the last side from CornerThree back to CornerOne.
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public override List<GraphicsPath> GetIntersectionPaths(double planeX, double planeY, Direction planeDirection)
        {
            // Cuts the rectangle with the plane through (planeX, planeY) along planeDirection.
            // Each of the four edges is intersected, and a NaN coordinate marks an edge that is
            // not hit. A line is drawn between the first and the last hit edge after both points
            // are projected into the plane. With fewer than two hits the list is empty.
            PointF[] array = new PointF[4];
            array[0] = global::GeometryHelper.Intersect(planeX, planeY, planeDirection, CornerOneX, CornerOneY, CornerTwoX, CornerTwoY);
            array[1] = global::GeometryHelper.Intersect(planeX, planeY, planeDirection, CornerOneX, CornerOneY, CornerThreeX, CornerThreeY);
            array[2] = global::GeometryHelper.Intersect(planeX, planeY, planeDirection, CornerTwoX, CornerTwoY, CornerFourX, CornerFourY);
            array[3] = global::GeometryHelper.Intersect(planeX, planeY, planeDirection, CornerThreeX, CornerThreeY, CornerFourX, CornerFourY);
            // first keeps the lowest hit index and second the highest, because later hits
            // overwrite second; hits on edges 0, 1 and 3 give first 0 and second 3.
            int first = -1;
            int second = -1;
            for (int i = 0; i < 4; i++)
            {
                if (!float.IsNaN(array[i].X) && !float.IsNaN(array[i].Y))
                {
                    if (first == -1)
                    {
                        first = i;
                    }
                    else
                    {
                        second = i;
                    }
                }
            }
            List<GraphicsPath> list = new List<GraphicsPath>();
            if (first != -1 && second != -1)
            {
                PointF startPoint = global::GeometryHelper.Project(array[first].X, array[first].Y, 0, planeX, planeY, planeDirection);
                PointF endPoint = global::GeometryHelper.Project(array[second].X, array[second].Y, 0, planeX, planeY, planeDirection);
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddLine(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
                list.Add(graphicsPath);
            }
            return list;
        }

        public override string ShapeName()
        {
            return "Rectangle";
        }

        public override void SaveSettings(PropertyStore node, string prefix)
        {
            // Writes Width and Depth under prefix-based keys after the base settings; LoadSettings
            // reads the same keys.
            base.SaveSettings(node, prefix);
            node.SetValue(prefix + ".Width", Width);
            node.SetValue(prefix + ".Depth", Depth);
        }

        public override void ResizeByDrag(PointF start, PointF end, GeometryHelper helper, bool constrain)
        {
            // Sizes the shape from a drag box. The box midpoint becomes the center, its vertical
            // extent becomes Width and its horizontal extent RawDepth, snap corrections are added,
            // and the corner that sat at start is pinned back onto start.
            CenterX = (start.X + end.X) / 2f;
            CenterY = (start.Y + end.Y) / 2f;
            double height = Math.Abs(start.Y - end.Y);
            Width = height;
            RawDepth = Math.Abs(start.X - end.X);
            // With Cos 1 and Sin 0, CornerOne has the smallest X and Y, which is where start sits
            // when end is larger in both. The other branches pick CornerFour (end smaller in
            // both), CornerThree (end.Y larger, end.X smaller) and CornerTwo otherwise, including
            // ties. The snap segments run through end, one parallel to each axis.
            if (end.Y > start.Y && end.X > start.X || (end.Y < start.Y && end.X < start.X))
            {
                Width += GeometryHelper.Snap(helper, new LineSegment[1] { new LineSegment(new PointF(start.X, end.Y), end) }, SnapSettings.Default);
                Depth += GeometryHelper.Snap(helper, new LineSegment[1] { new LineSegment(end, new PointF(end.X, start.Y)) }, SnapSettings.Default);
                if (end.Y > start.Y && end.X > start.X)
                {
                    CornerOne = start;
                }
                else
                {
                    CornerFour = start;
                }
            }
            else
            {
                Width += GeometryHelper.Snap(helper, new LineSegment[1] { new LineSegment(end, new PointF(start.X, end.Y)) }, SnapSettings.Default);
                Depth += GeometryHelper.Snap(helper, new LineSegment[1] { new LineSegment(new PointF(end.X, start.Y), end) }, SnapSettings.Default);
                if (end.Y > start.Y && end.X < start.X)
                {
                    CornerThree = start;
                }
                else
                {
                    CornerTwo = start;
                }
            }
        }

        public override double StartX(ShapeBounds bounds)
        {
            // Start and End step from CornerOne and CornerTwo along Rotation by bounds.Start, and
            // the Extent variants step by bounds.End instead; with Cos 1, Sin 0, CornerOneX 10 and
            // bounds.Start 5, StartX is 15.
            return CornerOneX + bounds.Start * Rotation.Cos;
        }

        public override double StartY(ShapeBounds bounds)
        {
            return CornerOneY + bounds.Start * Rotation.Sin;
        }

        public override double EndX(ShapeBounds bounds)
        {
            return CornerTwoX + bounds.Start * Rotation.Cos;
        }

        public override double EndY(ShapeBounds bounds)
        {
            return CornerTwoY + bounds.Start * Rotation.Sin;
        }

        public override double ExtentStartX(ShapeBounds bounds)
        {
            return CornerOneX + bounds.End * Rotation.Cos;
        }

        public override double ExtentStartY(ShapeBounds bounds)
        {
            return CornerOneY + bounds.End * Rotation.Sin;
        }

        public override double ExtentEndX(ShapeBounds bounds)
        {
            return CornerTwoX + bounds.End * Rotation.Cos;
        }

        public override double ExtentEndY(ShapeBounds bounds)
        {
            return CornerTwoY + bounds.End * Rotation.Sin;
        }

        public override double MidX(ShapeBounds bounds)
        {
            // These midpoints come from the corners stored in bounds, not from this shape's own
            // corners: Mid uses bounds corners one and two, and MidBack uses three and four.
            return (bounds.CornerOneX + bounds.CornerTwoX) / 2;
        }

        public override double MidY(ShapeBounds bounds)
        {
            return (bounds.CornerOneY + bounds.CornerTwoY) / 2;
        }

        public override double MidBackX(ShapeBounds bounds)
        {
            return (bounds.CornerThreeX + bounds.CornerFourX) / 2;
        }

        public override double MidBackY(ShapeBounds bounds)
        {
            return (bounds.CornerThreeY + bounds.CornerFourY) / 2;
        }

        public override GraphicsPath GetRotatedPath(double size)
        {
            // rotateHandle exists only after GetHandles, so it is built on demand here. The handle
            // direction minus 180 matches Rotation after UpdateHandles when no rotation drag is
            // running, and it is the snapped preview while one is.
            if (rotateHandle == null)
            {
                GetHandles();
            }
            return GetPath(new Direction(rotateHandle.Direction.Degrees - 180), size);
        }

        public override ICollection<OutlinePath> GetSegments(ShapeBounds bounds)
        {
            // Builds two triangles over the footprint between bounds.Start and bounds.End.
            // SelectMany pairs each point with both offsets, giving in order (Start, -W/2),
            // (Start, +W/2), (End, -W/2) and (End, +W/2), each with its point's height. Take(3)
            // takes the first three and Skip(1).Take(3) the last three, so both triangles share
            // the diagonal from (Start, +W/2) to (End, -W/2).
            List<PointD> list = new List<PointD>();
            list.Add(new PointD(bounds.Start, bounds.StartHeight));
            list.Add(new PointD(bounds.End, bounds.EndHeight));
            List<double> offsets = new List<double>();
            offsets.Add(-Width / 2);
            offsets.Add(Width / 2);
            IEnumerable<OutlinePoint> enumerable = list.SelectMany(point => offsets, (point, offset) => new OutlinePoint(point[0], offset, point[1]));
            return new List<OutlinePath>
            {
                new OutlinePath(enumerable.Skip(1).Take(3)),
                new OutlinePath(enumerable.Take(3))
            };
        }

        protected override void ResetDefaults()
        {
            base.ResetDefaults();
            // widthValue is set directly and bypasses the Width clamp, while Depth goes through
            // its setter.
            widthValue = 60;
            Depth = 100;
        }

        protected override void LoadSettings(PropertyStore node, string prefix)
        {
            // The current Width and base Depth serve as defaults when the keys are absent; both
            // values pass through their clamping setters.
            Width = node.GetValue(prefix + ".Width", widthValue);
            Depth = node.GetValue(prefix + ".Depth", base.Depth);
        }

        protected override void UpdateHandles()
        {
            // Expects GetHandles to have created the handles. Edge handles sit on edge midpoints
            // and point outward: left (the one-three side) at Rotation - 90, right at +90, front
            // at Rotation and back at +180. Corner handles point diagonally outward at ±45 or
            // ±135.
            base.UpdateHandles();
            leftEdgeHandle.X = (CornerOneX + CornerThreeX) / 2;
            leftEdgeHandle.Y = (CornerOneY + CornerThreeY) / 2;
            leftEdgeHandle.ShowDirection = true;
            leftEdgeHandle.Direction.Degrees = Rotation.Degrees - 90;
            frontEdgeHandle.X = DepthEdgeX;
            frontEdgeHandle.Y = DepthEdgeY;
            frontEdgeHandle.ShowDirection = true;
            frontEdgeHandle.Direction.Degrees = Rotation.Degrees;
            rightEdgeHandle.X = (CornerTwoX + CornerFourX) / 2;
            rightEdgeHandle.Y = (CornerTwoY + CornerFourY) / 2;
            rightEdgeHandle.ShowDirection = true;
            rightEdgeHandle.Direction.Degrees = Rotation.Degrees + 90;
            backEdgeHandle.X = EdgeMidX;
            backEdgeHandle.Y = EdgeMidY;
            backEdgeHandle.ShowDirection = true;
            backEdgeHandle.Direction.Degrees = Rotation.Degrees + 180;
            cornerOneHandle.X = CornerOneX;
            cornerOneHandle.Y = CornerOneY;
            cornerOneHandle.ShowDirection = true;
            cornerOneHandle.Direction.Degrees = Rotation.Degrees - 135;
            cornerTwoHandle.X = CornerTwoX;
            cornerTwoHandle.Y = CornerTwoY;
            cornerTwoHandle.ShowDirection = true;
            cornerTwoHandle.Direction.Degrees = Rotation.Degrees + 135;
            cornerThreeHandle.X = CornerThreeX;
            cornerThreeHandle.Y = CornerThreeY;
            cornerThreeHandle.ShowDirection = true;
            cornerThreeHandle.Direction.Degrees = Rotation.Degrees - 45;
            cornerFourHandle.X = CornerFourX;
            cornerFourHandle.Y = CornerFourY;
            cornerFourHandle.ShowDirection = true;
            cornerFourHandle.Direction.Degrees = Rotation.Degrees + 45;
            centerHandle.X = X;
            centerHandle.Y = Y;
            rotateHandle.X = CenterX;
            rotateHandle.Y = CenterY;
            // During a rotation drag dragStartHandleDirection is defined, so the handle keeps the
            // snapped direction DragRotation gave it; otherwise the handle is reset to point
            // opposite Rotation.
            if (dragStartHandleDirection.IsUndefined)
            {
                rotateHandle.Direction.Degrees = Rotation.Degrees + 180;
            }
            rotateHandle.Length = 15;
        }

        protected override void OnDragFinished(object sender, double x, double y, bool constrain, GeometryHelper helper)
        {
            // Acts only if a drag captured its start state, so a drop without a prior Dragged
            // event just clears state. The final position is applied with the FinishedDragging
            // stage, the change is recorded with RecordChange(this, false), and the final position
            // is applied once more.
            if (!double.IsNaN(dragStartWidth))
            {
                OnDragChanged(sender, x, y, constrain, helper, ProjectChangedStage.FinishedDragging);
                Collection.RecordChange(this, false);
                OnDragChanged(sender, x, y, constrain, helper, ProjectChangedStage.FinishedDragging);
            }
            // Clearing every snapshot and dragUndoState makes the next drag capture fresh start
            // values and a fresh undo record.
            dragStartWidth = double.NaN;
            dragStartDepth = double.NaN;
            dragStartX = double.NaN;
            dragStartY = double.NaN;
            dragStartRotation = new Direction();
            dragStartHandleDirection = new Direction();
            dragUndoState = null;
        }

        protected override void OnDragChanged(object sender, double x, double y, bool constrain, GeometryHelper helper, ProjectChangedStage stage)
        {
            // ClickOnly events report Nothing instead of Position in the change flags passed on.
            AudienceZoneChangedTypes item = AudienceZoneChangedTypes.Position;
            if (stage == ProjectChangedStage.ClickOnly)
            {
                item = AudienceZoneChangedTypes.Nothing;
            }
            // A null sender returns before any drag state is captured.
            if (sender == null)
            {
                return;
            }
            // The first event of a drag records an undo state and snapshots position, size and
            // rotation. Later events keep those snapshots, so ratio locking, axis constraints and
            // restored sizes measure against the drag's start.
            if (dragUndoState == null)
            {
                dragUndoState = Collection.RecordChange(this);
            }
            if (double.IsNaN(dragStartX))
            {
                dragStartX = X;
            }
            if (double.IsNaN(dragStartY))
            {
                dragStartY = Y;
            }
            if (double.IsNaN(dragStartWidth))
            {
                dragStartWidth = Width;
            }
            if (double.IsNaN(dragStartDepth))
            {
                dragStartDepth = Depth;
            }
            if (dragStartRotation.IsUndefined)
            {
                dragStartRotation = Rotation.Clone();
            }
            // Handles are matched by Equals in a fixed order; a sender that is none of these
            // handles goes to the base class.
            if (sender.Equals(centerHandle))
            {
                DragCenter(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(leftEdgeHandle))
            {
                DragLeftEdge(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(rightEdgeHandle))
            {
                DragRightEdge(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(frontEdgeHandle))
            {
                DragFrontEdge(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(backEdgeHandle))
            {
                DragBackEdge(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(cornerOneHandle))
            {
                DragCornerOne(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(cornerTwoHandle))
            {
                DragCornerTwo(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(cornerThreeHandle))
            {
                DragCornerThree(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(cornerFourHandle))
            {
                DragCornerFour(x, y, constrain, helper, stage, item);
                return;
            }
            if (sender.Equals(rotateHandle))
            {
                DragRotation(x, y, stage, item);
                return;
            }
            base.OnDragChanged(sender, x, y, constrain, helper, stage);
            // After a body drag the rotate handle is set to point opposite Rotation again and
            // reported with the ClickOnly stage.
            if (sender == bodyHandle)
            {
                rotateHandle.Direction.Degrees = Rotation.Degrees + 180;
                NotifyChanged(rotateHandle.GetInfo(), AudienceZoneChangedTypes.All | item, ProjectChangedStage.ClickOnly);
            }
        }

        /// <summary>
        /// Turns the pointer position into a handle direction relative to Rotation, rounded to the
        /// nearest multiple of 90 degrees; a relative angle of 100 gives round(1.11) = 1, so 90.
        /// Rotation itself changes only on FinishedDragging. Before that only the handle moves, and
        /// a notice goes out when it moved more than 0.001 degrees.
        /// </summary>
        private void DragRotation(double x, double y, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Capturing this also stops UpdateHandles from resetting the handle direction for the
            // rest of the drag.
            if (dragStartHandleDirection.IsUndefined)
            {
                dragStartHandleDirection = rotateHandle.Direction.Clone();
            }
            double deltaX = x - CenterX;
            double deltaY = y - CenterY;
            Direction pointerDirection = new Direction(deltaY, deltaX);
            pointerDirection.Subtract(Rotation);
            Direction snappedDirection = new Direction(Math.Round(pointerDirection.Degrees / 90) * 90);
            Direction previousDirection = rotateHandle.Direction.Clone();
            rotateHandle.Direction.Degrees = Rotation.Degrees + snappedDirection.Degrees;
            if (stage == ProjectChangedStage.FinishedDragging)
            {
                // The new Rotation is the handle direction minus 180, and a quarter turn also
                // swaps Depth and Width, so the outline keeps its extent along each axis. With
                // Rotation 0 and a snapped 90, |0 - 90 + 180| % 180 = 90 > 45, the sizes swap and
                // Rotation becomes -90. A snapped 180 gives 0, so Rotation stays 0.
                if (Math.Abs(Rotation.Degrees - rotateHandle.Direction.Degrees + 180) % 180 > 45)
                {
                    double depth = Depth;
                    Depth = Width;
                    Width = depth;
                }
                Rotation.Degrees = rotateHandle.Direction.Degrees - 180;
                NotifyChanged(rotateHandle.GetInfo(), AudienceZoneChangedTypes.All, stage);
            }
            else if (Math.Abs(previousDirection.Degrees - rotateHandle.Direction.Degrees) > 0.001)
            {
                NotifyChanged(rotateHandle.GetInfo(), AudienceZoneChangedTypes.All | changes, ProjectChangedStage.ClickOnly);
            }
        }

        private void DragCornerFour(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Resizes from CornerFour while the diagonal CornerOne stays fixed. CornerFour is at
            // local (+Depth/2, +Width/2), so local X minus Depth/2 is the depth change; Depth 100
            // and local X 70 give +20. Sizes change about the center, so CornerOne is pinned back
            // after each resizing step.
            PointF anchor = CornerOne;
            PointF localPoint = ToLocal(x, y);
            double depthChange = localPoint.X - 0.5 * Depth;
            double widthChange = localPoint.Y - 0.5 * Width;
            // Past the anchor Depth clamps at 0.5 but Width can go negative because its setter
            // keeps the sign; Width 50 and local Y -80 give -55.
            Depth += depthChange;
            Width += widthChange;
            CornerOne = anchor;
            // Snap corrections are taken on the two edges that meet at the dragged corner.
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { FrontEdge }, SnapSettings.Default);
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { BottomEdge }, SnapSettings.Default);
            CornerOne = anchor;
            // The ratio lock scales the smaller relative growth up to the larger one; from Depth
            // 100 and Width 50, a drag to Depth 150 (1.5) and Width 60 (1.2) sets Width to 75.
            if (keepRatio)
            {
                double depthRatio = Depth / dragStartDepth;
                double widthRatio = Width / dragStartWidth;
                if (depthRatio > widthRatio)
                {
                    Width = dragStartWidth * depthRatio;
                }
                else
                {
                    Depth = dragStartDepth * widthRatio;
                }
            }
            CornerOne = anchor;
            NotifyChanged(backEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragCornerThree(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Mirrors DragCornerFour for CornerThree at local (+Depth/2, -Width/2): the width
            // change uses the negated local Y, CornerTwo is the fixed diagonal, and FrontEdge and
            // TopEdge are snapped.
            PointF anchor = CornerTwo;
            PointF localPoint = ToLocal(x, y);
            double depthChange = localPoint.X - 0.5 * Depth;
            double widthChange = 0.0 - localPoint.Y - 0.5 * Width;
            Depth += depthChange;
            Width += widthChange;
            CornerTwo = anchor;
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { FrontEdge }, SnapSettings.Default);
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { TopEdge }, SnapSettings.Default);
            CornerTwo = anchor;
            if (keepRatio)
            {
                double depthRatio = Depth / dragStartDepth;
                double widthRatio = Width / dragStartWidth;
                if (depthRatio > widthRatio)
                {
                    Width = dragStartWidth * depthRatio;
                }
                else
                {
                    Depth = dragStartDepth * widthRatio;
                }
            }
            CornerTwo = anchor;
            NotifyChanged(backEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragCornerTwo(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // CornerTwo is at local (-Depth/2, +Width/2), so the depth change uses the negated
            // local X; CornerThree stays fixed, and BackEdge and BottomEdge are snapped.
            PointF anchor = CornerThree;
            PointF localPoint = ToLocal(x, y);
            double depthChange = 0.0 - localPoint.X - 0.5 * Depth;
            double widthChange = localPoint.Y - 0.5 * Width;
            Depth += depthChange;
            Width += widthChange;
            CornerThree = anchor;
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { BackEdge }, SnapSettings.Default);
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { BottomEdge }, SnapSettings.Default);
            CornerThree = anchor;
            if (keepRatio)
            {
                double depthRatio = Depth / dragStartDepth;
                double widthRatio = Width / dragStartWidth;
                if (depthRatio > widthRatio)
                {
                    Width = dragStartWidth * depthRatio;
                }
                else
                {
                    Depth = dragStartDepth * widthRatio;
                }
            }
            CornerThree = anchor;
            NotifyChanged(backEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragCornerOne(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // CornerOne is at local (-Depth/2, -Width/2), so both changes use negated local
            // coordinates; CornerFour stays fixed, and BackEdge and TopEdge are snapped.
            PointF anchor = CornerFour;
            PointF localPoint = ToLocal(x, y);
            double depthChange = 0.0 - localPoint.X - 0.5 * Depth;
            double widthChange = 0.0 - localPoint.Y - 0.5 * Width;
            Depth += depthChange;
            Width += widthChange;
            CornerFour = anchor;
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { BackEdge }, SnapSettings.Default);
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { TopEdge }, SnapSettings.Default);
            CornerFour = anchor;
            if (keepRatio)
            {
                double depthRatio = Depth / dragStartDepth;
                double widthRatio = Width / dragStartWidth;
                if (depthRatio > widthRatio)
                {
                    Width = dragStartWidth * depthRatio;
                }
                else
                {
                    Depth = dragStartDepth * widthRatio;
                }
            }
            CornerFour = anchor;
            NotifyChanged(backEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragBackEdge(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Moves only the back edge. The depth change is how far the pointer lies behind it, so
            // local X -60 with Depth 100 gives +10. Front corners three and then four are pinned
            // so the front stays put.
            double anchorX = CornerThreeX;
            double anchorY = CornerThreeY;
            PointF localPoint = ToLocal(x, y);
            double depthChange = 0.0 - localPoint.X - 0.5 * Depth;
            Depth += depthChange;
            CornerThreeX = anchorX;
            CornerThreeY = anchorY;
            PointF fixedCorner = CornerFour;
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { BackEdge }, SnapSettings.Default);
            CornerFour = fixedCorner;
            // Width changes about the center line, which leaves the front edge on its line, so no
            // re-pin follows; without the lock Width returns to its drag-start value.
            if (keepRatio)
            {
                Width = dragStartWidth * Depth / dragStartDepth;
            }
            else
            {
                Width = dragStartWidth;
            }
            NotifyChanged(backEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragFrontEdge(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Mirrors DragBackEdge for the front: local X beyond Depth/2 is the change, and back
            // corners one and two are pinned.
            double anchorX = CornerOneX;
            double anchorY = CornerOneY;
            PointF localPoint = ToLocal(x, y);
            double depthChange = localPoint.X - 0.5 * Depth;
            Depth += depthChange;
            CornerOneX = anchorX;
            CornerOneY = anchorY;
            PointF fixedCorner = CornerTwo;
            Depth += GeometryHelper.Snap(helper, new LineSegment[1] { FrontEdge }, SnapSettings.Default);
            CornerTwo = fixedCorner;
            if (keepRatio)
            {
                Width = dragStartWidth * Depth / dragStartDepth;
            }
            else
            {
                Width = dragStartWidth;
            }
            NotifyChanged(frontEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragRightEdge(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Moves the +Width/2 side while the -Width/2 side stays. The center first shifts by
            // half the change along the perpendicular (-Sin, Cos), then Width grows by the whole
            // change. With Cos 1, Sin 0, Width 50 and local Y 35, the change is 10, Y shifts by +5
            // and Width becomes 60, which leaves the far side at its old Y - 25.
            PointF anchor = CornerOne;
            PointF localPoint = ToLocal(x, y);
            double widthChange = localPoint.Y - 0.5 * widthValue;
            double shiftX = (0.0 - widthChange) * Rotation.Sin;
            double shiftY = widthChange * Rotation.Cos;
            X = X + 0.5 * shiftX;
            Y = Y + 0.5 * shiftY;
            Width += widthChange;
            PointF fixedCorner = CornerOne;
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { BottomEdge }, SnapSettings.Default);
            CornerOne = fixedCorner;
            // Depth follows Width under the lock and is otherwise restored to its drag-start
            // value; Depth changes about the center, so CornerOne is pinned again to where it was
            // when the call began.
            if (keepRatio)
            {
                Depth = dragStartDepth * Width / dragStartWidth;
            }
            else
            {
                Depth = dragStartDepth;
            }
            CornerOne = anchor;
            NotifyChanged(rightEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragLeftEdge(double x, double y, bool keepRatio, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Mirror for the -Width/2 side: the change is how far the pointer lies beyond that
            // side. Width 50 and local Y -35 give 10, and with Cos 1 and Sin 0, Y moves by -5;
            // TopEdge is snapped and CornerTwo on the opposite side is pinned.
            PointF anchor = CornerTwo;
            PointF localPoint = ToLocal(x, y);
            double widthChange = 0.0 - (localPoint.Y + 0.5 * widthValue);
            double shiftX = widthChange * Rotation.Sin;
            double shiftY = (0.0 - widthChange) * Rotation.Cos;
            X = X + 0.5 * shiftX;
            Y = Y + 0.5 * shiftY;
            Width += widthChange;
            PointF fixedCorner = CornerTwo;
            Width += GeometryHelper.Snap(helper, new LineSegment[1] { TopEdge }, SnapSettings.Default);
            CornerTwo = fixedCorner;
            if (keepRatio)
            {
                Depth = dragStartDepth * Width / dragStartWidth;
            }
            else
            {
                Depth = dragStartDepth;
            }
            CornerTwo = anchor;
            NotifyChanged(leftEdgeHandle.GetInfo(), AudienceZoneChangedTypes.Size | changes, stage);
        }

        private void DragCenter(double x, double y, bool constrain, GeometryHelper helper, ProjectChangedStage stage, AudienceZoneChangedTypes changes)
        {
            // Moves the center to the pointer, then lets the helper snap Position against the
            // corners and edges. The constraint runs after snapping and can override the snapped
            // position.
            X = x;
            Y = y;
            Position = GeometryHelper.Snap(Position, helper, new PointF[] { CornerOne, CornerTwo, CornerThree, CornerFour }, new LineSegment[] { BackEdge, BottomEdge, TopEdge, FrontEdge }, SnapSettings.Default);
            if (constrain)
            {
                // The offset angle from the drag start is rounded to a multiple of 45 degrees. An
                // even multiple locks to the axis with the larger offset: dx 30, dy 10 is 18.4
                // degrees, which rounds to 0, so Y returns to its start. An odd multiple forces a
                // diagonal: dx 30, dy 25 is 39.8 degrees, which rounds to 1, so both offsets
                // become 30 with their own signs.
                if (Math.Round(Math.Atan2(Y - dragStartY, X - dragStartX) / (Math.PI / 4.0)) % 2.0 == 0.0)
                {
                    if (Math.Abs(X - dragStartX) > Math.Abs(Y - dragStartY))
                    {
                        Y = dragStartY;
                    }
                    else
                    {
                        X = dragStartX;
                    }
                }
                else
                {
                    Y = dragStartY + Math.Sign(Y - dragStartY) * Math.Max(Math.Abs(Y - dragStartY), Math.Abs(X - dragStartX));
                    // Y is already replaced, but its offset now equals the larger size, so the
                    // maximum used here is unchanged.
                    X = dragStartX + Math.Sign(X - dragStartX) * Math.Max(Math.Abs(Y - dragStartY), Math.Abs(X - dragStartX));
                }
            }
            NotifyChanged(centerHandle.GetInfo(), AudienceZoneChangedTypes.Position | changes, stage);
        }

        private PointF ToLocal(double x, double y)
        {
            // Rotates the offset from the center into the shape's frame, with local X along
            // Rotation (the depth axis) and local Y along the perpendicular (the width axis). With
            // Cos 1 and Sin 0 the result is simply (x - X, y - Y).
            double deltaX = x - X;
            double deltaY = y - Y;
            float localX = (float)(deltaX * Rotation.Cos + deltaY * Rotation.Sin);
            float localY = (float)((0.0 - deltaX) * Rotation.Sin + deltaY * Rotation.Cos);
            return new PointF(localX, localY);
        }
    }
}
