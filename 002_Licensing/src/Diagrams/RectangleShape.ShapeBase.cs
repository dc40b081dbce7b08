/*
 * Models a rectangle that can be rotated about a center point (PositionX/PositionY). Depth is
 * measured along the rotation direction and Width across it, and every corner, side and handle
 * position is derived from these values plus Rotation. The corner and side-midpoint setters only
 * translate the shape. Interactive editing runs through handles that CreateHandles builds once and
 * wires to ApplyDrag and EndDrag. The first ApplyDrag of a drag records the original size,
 * position and rotation in sentinel fields, opens a tracked change and dispatches to a per-handle
 * drag method; EndDrag replays the last position as preview and then as commit, then clears those
 * fields. Each resize pins the opposite corner or side by setting it again after the size changes,
 * then calls Constrain with a handle position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Persistence2;
using S4.Core;
using BRASATRA.Focus.Model;
using Geometry;

namespace Diagrams
{
    internal partial class RectangleShape : ShapeBase
    {
        /// <summary>
        /// Default shape: center (50, 0), depth 50, width 100, no rotation.
        /// </summary>
        public RectangleShape()
            : this(50d, 0d, 50d, 100d, new Placement(0d))
        {
        }
        /// <summary>
        /// Builds the shape around the given center; depth runs along the rotation direction and
        /// width across it.
        /// </summary>
        public RectangleShape(double center_x, double center_y, double depth, double width, Placement rotation)
        {
            // NaN and empty Placement values mean "no drag in progress". ApplyDrag fills them on
            // its first call of a drag and EndDrag resets them.
            originalWidth = double.NaN;
            originalDepth = double.NaN;
            originalHandleAngle = new Placement();
            originalRotation = new Placement();
            originalX = double.NaN;
            originalY = double.NaN;

            Rotation = rotation;

            PositionX = center_x;
            PositionY = center_y;
            Depth = System.Math.Max(0.5, depth);
            // Assigned to the field, so the Width setter's minimum magnitude of 2 does not apply
            // to the constructor value, unlike the 0.5 floor applied to depth above.
            this.width = width;
        }
        /// <summary>
        /// Extent across the rotation axis, toward the top side along (sin, -cos); it can be
        /// negative.
        /// </summary>
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                // Keeps the sign but raises the magnitude to at least 2: -1 becomes -2, 5 stays 5,
                // and 0 stays 0 because Math.Sign(0) is 0. Math.Sign throws ArithmeticException
                // for NaN.
                width = System.Math.Sign((double)value) * System.Math.Max(2d, System.Math.Abs((double)value));
            }
        }
        /// <summary>
        /// Extent along the rotation direction (cos, sin); never below 0.5 through this setter.
        /// </summary>
        public override double Depth
        {
            get
            {
                return base.Depth;
            }
            set
            {
                base.Depth = System.Math.Max(0.5, (double)value);
            }
        }
        /// <summary>
        /// Corner at -Depth/2 along the axis and +Width/2 toward the top. With Position (0,0),
        /// rotation 0, Depth 100 and Width 60 the corners are TopLeft (-50,-30), BottomLeft
        /// (-50,30), TopRight (50,-30) and BottomRight (50,30), so Y grows toward the bottom side.
        /// </summary>
        public override double TopLeftX
        {
            get
            {
                return PositionX - Depth * Rotation.Cos / 2d + Width * Rotation.Sin / 2d;
            }
            set
            {
                // Setting any corner or midpoint coordinate translates the whole shape by the
                // difference and never changes size or rotation. The resize methods rely on this
                // to pin a corner back in place.
                double deltaX = value - this.TopLeftX;
                PositionX += deltaX;
            }
        }
        public override double TopLeftY
        {
            get
            {
                return PositionY - Width * Rotation.Cos / 2d - Depth * Rotation.Sin / 2d;
            }
            set
            {
                double deltaY = value - this.TopLeftY;
                PositionY += deltaY;
            }
        }
        public override double BottomLeftX
        {
            get
            {
                return PositionX - Depth * Rotation.Cos / 2d - Width * Rotation.Sin / 2d;
            }
            set
            {
                double deltaX = value - this.BottomLeftX;
                PositionX += deltaX;
            }
        }
        public override double BottomLeftY
        {
            get
            {
                return PositionY + Width * Rotation.Cos / 2d - Depth * Rotation.Sin / 2d;
            }
            set
            {
                double deltaY = value - this.BottomLeftY;
                PositionY += deltaY;
            }
        }
        /// <summary>
        /// Averages the two left corners, so this is the midpoint of the left side, not Position:
        /// (-50, 0) in the example above. leftHandle is placed here.
        /// </summary>
        public override double CenterX
        {
            get
            {
                return (this.TopLeftX + this.BottomLeftX) / 2d;
            }
            set
            {
                double deltaX = value - this.CenterX;
                PositionX += deltaX;
            }
        }
        public override double CenterY
        {
            get
            {
                return (this.TopLeftY + this.BottomLeftY) / 2d;
            }
            set
            {
                double deltaY = value - this.CenterY;
                PositionY += deltaY;
            }
        }
        /// <summary>
        /// Built from the right-side midpoint plus half the width toward the top.
        /// </summary>
        public override double TopRightX
        {
            get
            {
                return BottomEdgeX + Width * Rotation.Sin / 2d;
            }
            set
            {
                double deltaX = value - this.TopRightX;
                PositionX += deltaX;
            }
        }
        public override double TopRightY
        {
            get
            {
                return BottomEdgeY - Width * Rotation.Cos / 2d;
            }
            set
            {
                double deltaY = value - this.TopRightY;
                PositionY += deltaY;
            }
        }
        public override double BottomRightX
        {
            get
            {
                return BottomEdgeX - Width * Rotation.Sin / 2d;
            }
            set
            {
                double deltaX = value - this.BottomRightX;
                PositionX += deltaX;
            }
        }
        public override double BottomRightY
        {
            get
            {
                return BottomEdgeY + Width * Rotation.Cos / 2d;
            }
            set
            {
                double deltaY = value - this.BottomRightY;
                PositionY += deltaY;
            }
        }
        /// <summary>
        /// Midpoint of the right side, at +Depth/2 along the axis: (50, 0) in the example. The
        /// right corners and rightHandle are derived from it.
        /// </summary>
        public override double BottomEdgeX
        {
            get
            {
                return PositionX + Depth * Rotation.Cos / 2d;
            }
            protected set
            {
                double deltaX = value - this.BottomEdgeX;
                PositionX += deltaX;
            }
        }
        public override double BottomEdgeY
        {
            get
            {
                return PositionY + Depth * Rotation.Sin / 2d;
            }
            protected set
            {
                double deltaY = value - this.BottomEdgeY;
                PositionY += deltaY;
            }
        }
        /// <summary>
        /// Coordinates are narrowed to float. The setter applies X and then Y, and each of them
        /// translates the shape.
        /// </summary>
        public PointF TopLeft
        {
            get
            {
                return new PointF((float)this.TopLeftX, (float)this.TopLeftY);
            }
            set
            {
                this.TopLeftX = value.X;
                this.TopLeftY = value.Y;
            }
        }
        public PointF BottomLeft
        {
            get
            {
                return new PointF((float)this.BottomLeftX, (float)this.BottomLeftY);
            }
            set
            {
                this.BottomLeftX = value.X;
                this.BottomLeftY = value.Y;
            }
        }
        public PointF TopRight
        {
            get
            {
                return new PointF((float)this.TopRightX, (float)this.TopRightY);
            }
            set
            {
                this.TopRightX = value.X;
                this.TopRightY = value.Y;
            }
        }
        public PointF BottomRight
        {
            get
            {
                return new PointF((float)this.BottomRightX, (float)this.BottomRightY);
            }
            set
            {
                this.BottomRightX = value.X;
                this.BottomRightY = value.Y;
            }
        }
        /// <summary>
        /// The sides run TopLeft→BottomLeft→BottomRight→TopRight→TopLeft, which is the same order
        /// as Corners.
        /// </summary>
        public LineSegment LeftEdge
        {
            get
            {
                return new LineSegment(this.TopLeft, this.BottomLeft);
            }
        }
        public LineSegment TopEdge
        {
            get
            {
                return new LineSegment(this.TopRight, this.TopLeft);
            }
        }
        public LineSegment BottomEdge
        {
            get
            {
                return new LineSegment(this.BottomLeft, this.BottomRight);
            }
        }
        public LineSegment RightEdge
        {
            get
            {
                return new LineSegment(this.BottomRight, this.TopRight);
            }
        }
        public PointF[] Corners
        {
            get
            {
                return new PointF[] { this.TopLeft, this.BottomLeft, this.BottomRight, this.TopRight };
            }
        }
        /// <summary>
        /// Same traversal order as Corners: left, bottom, right, top.
        /// </summary>
        protected override LineSegment[] Edges
        {
            get
            {
                return new LineSegment[] { this.LeftEdge, this.BottomEdge, this.RightEdge, this.TopEdge };
            }
        }
        internal Handle RightHandle
        {
            get
            {
                return rightHandle;
            }
        }
        /// <summary>
        /// Copies position, size and a clone of the rotation, then attaches the copy to this
        /// shape's container, so the source must already belong to one.
        /// </summary>
        public override object Clone()
        {
            RectangleShape result = new RectangleShape(PositionX, PositionY, Depth, Width, Rotation.Clone());
            ShapeContainer o = Container;
            o.Attach(result);
            return result;
        }
        /// <summary>
        /// Handles are built only on the first call, guarded by centerHandle. Later calls reuse the
        /// same objects, so ApplyDrag and EndDrag are never subscribed twice. Every call
        /// repositions the handles and appends all ten after the base handles.
        /// </summary>
        public override List<Handle> CreateHandles()
        {
            var result = CreateBaseHandles();
            if (centerHandle == null)
            {
                centerHandle = new Handle(0, 0, HandleKind.Center, this, false);
                centerHandle.Dragging += new DragStartHandler(ApplyDrag);
                centerHandle.DragEnded += new DragEndHandler(EndDrag);
                centerHandle.Visible = false;

                topHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                topHandle.Dragging += new DragStartHandler(ApplyDrag);
                topHandle.DragEnded += new DragEndHandler(EndDrag);

                rightHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                rightHandle.Dragging += new DragStartHandler(ApplyDrag);
                rightHandle.DragEnded += new DragEndHandler(EndDrag);

                bottomHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                bottomHandle.Dragging += new DragStartHandler(ApplyDrag);
                bottomHandle.DragEnded += new DragEndHandler(EndDrag);

                leftHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                leftHandle.Dragging += new DragStartHandler(ApplyDrag);
                leftHandle.DragEnded += new DragEndHandler(EndDrag);

                topLeftHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                topLeftHandle.Dragging += new DragStartHandler(ApplyDrag);
                topLeftHandle.DragEnded += new DragEndHandler(EndDrag);

                bottomLeftHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                bottomLeftHandle.Dragging += new DragStartHandler(ApplyDrag);
                bottomLeftHandle.DragEnded += new DragEndHandler(EndDrag);

                topRightHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                topRightHandle.Dragging += new DragStartHandler(ApplyDrag);
                topRightHandle.DragEnded += new DragEndHandler(EndDrag);

                bottomRightHandle = new Handle(0, 0, HandleKind.Resize, this, false);
                bottomRightHandle.Dragging += new DragStartHandler(ApplyDrag);
                bottomRightHandle.DragEnded += new DragEndHandler(EndDrag);

                // Created with radius 20; UpdateHandles overwrites that with 15 straight away.
                rotationHandle = new RotationHandle(0, 0, 20, new Placement(Rotation.Degrees + Placement.Reference.Degrees), 1, this, false);
                rotationHandle.Dragging += new DragStartHandler(ApplyDrag);
                rotationHandle.DragEnded += new DragEndHandler(EndDrag);
            }
            // Every handle sits at (0, 0) until this runs.
            UpdateHandles();
            result.Add(centerHandle);
            result.Add(topHandle);
            result.Add(rightHandle);
            result.Add(bottomHandle);
            result.Add(leftHandle);
            result.Add(topLeftHandle);
            result.Add(bottomLeftHandle);
            result.Add(topRightHandle);
            result.Add(bottomRightHandle);
            result.Add(rotationHandle);
            return result;
        }
        /// <summary>
        /// Three explicit sides; CloseFigure adds the fourth, from TopRight back to TopLeft.
        /// </summary>
        public override GraphicsPath CreateOutline()
        {
            GraphicsPath result = new GraphicsPath();
            result.AddLine(this.TopLeft, this.BottomLeft);
            result.AddLine(this.BottomLeft, this.BottomRight);
            result.AddLine(this.BottomRight, this.TopRight);
            result.CloseFigure();
            return result;
        }
        /// <summary>
        /// Intersects the line through (x, y) at the given rotation with each side. It returns at
        /// most one path: the segment between the first and last sides hit, with both points passed
        /// through GeometryHelper.Transform. Fewer than two hits give an empty list.
        /// </summary>
        public override List<GraphicsPath> ClipOutline(double x, double y, Placement rotation)
        {
            PointF[] tempP = new PointF[4];

            // tempP holds the sides in the order left, top, bottom, right. A side that is not hit
            // yields NaN coordinates, which the loop below skips.
            tempP[0] = GeometryHelper.Intersect(x, y, rotation, this.TopLeftX, this.TopLeftY, this.BottomLeftX, this.BottomLeftY);
            tempP[1] = GeometryHelper.Intersect(x, y, rotation, this.TopLeftX, this.TopLeftY, this.TopRightX, this.TopRightY);
            tempP[2] = GeometryHelper.Intersect(x, y, rotation, this.BottomLeftX, this.BottomLeftY, this.BottomRightX, this.BottomRightY);
            tempP[3] = GeometryHelper.Intersect(x, y, rotation, this.TopRightX, this.TopRightY, this.BottomRightX, this.BottomRightY);

            int firstIdx = -1, secondIdx = -1;
            // firstIdx keeps the first hit, while secondIdx is overwritten by each later hit. With
            // three or four hits, for example a line through a corner, the last one in side order
            // is used.
            for (int i = 0; i < 4; i++)
            {
                if (!float.IsNaN(tempP[i].X) && !float.IsNaN(tempP[i].Y))
                {
                    if (firstIdx == -1)
                        firstIdx = i;
                    else
                        secondIdx = i;
                }
            }
            List<GraphicsPath> result = new List<GraphicsPath>();
            if (firstIdx != -1 && secondIdx != -1)
            {
                PointF secP = GeometryHelper.Transform(tempP[secondIdx].X, tempP[secondIdx].Y, 0, x, y, rotation);
                PointF firP = GeometryHelper.Transform(tempP[firstIdx].X, tempP[firstIdx].Y, 0, x, y, rotation);
                GraphicsPath currGP = new GraphicsPath();
                currGP.AddLine(firP.X, firP.Y, secP.X, secP.Y);
                result.Add(currGP);
            }
            return result;
        }
        public override string TypeName()
        {
            return "Rectangle";
        }
        /// <summary>
        /// Base settings are written first, then Width and Depth under the prefix: prefix "S1"
        /// gives keys "S1.Width" and "S1.Depth", the same keys ReadSettings uses.
        /// </summary>
        public override void WriteSettings(Persistence2.IValueStore store, string prefix)
        {
            base.WriteSettings(store, prefix);
            store.Write(prefix + ".Width", this.Width);
            store.Write(prefix + ".Depth", this.Depth);
        }
        /// <summary>
        /// Sizes the shape from a rubber-band drag. The pivot goes to the drag midpoint, Width
        /// comes from the vertical distance and Extent from the horizontal one; then the size is
        /// snapped and the start point is pinned as a corner. Example: start (0,0) and end (40,30)
        /// give pivot (20,15), Width 30 and Extent 40, and the drag runs right and down, so TopLeft
        /// becomes (0,0).
        /// </summary>
        public override void SizeFromDrag(PointF start, PointF end, DragContext context, bool constrain)
        {
            PivotX = (start.X + end.X) / 2f;
            PivotY = (start.Y + end.Y) / 2f;
            double height = System.Math.Abs(start.Y - end.Y);
            this.Width = height;
            Extent = System.Math.Abs(start.X - end.X);
            // Drags with both components of the same sign (down-right or up-left) take this
            // branch. Drags with a zero horizontal or vertical component fall to the else branch.
            if ((end.Y > start.Y && end.X > start.X) || (end.Y < start.Y && end.X < start.X))
            {
                // Snap results are added as corrections: the horizontal segment at end.Y adjusts
                // Width and the vertical segment at end.X adjusts Depth.
                this.Width += DragContext.Snap(context, new LineSegment[] { new LineSegment(new PointF(start.X, end.Y), end) }, SnapMode.Edges);
                Depth += DragContext.Snap(context, new LineSegment[] { new LineSegment(end, new PointF(end.X, start.Y)) }, SnapMode.Edges);
                // The start point becomes the corner the drag left from, so the shape is moved,
                // not resized.
                if (end.Y > start.Y && end.X > start.X)
                    this.TopLeft = start;
                else
                    this.BottomRight = start;
            }
            else
            {
                this.Width += DragContext.Snap(context, new LineSegment[] { new LineSegment(end, new PointF(start.X, end.Y)) }, SnapMode.Edges);
                Depth += DragContext.Snap(context, new LineSegment[] { new LineSegment(new PointF(end.X, start.Y), end) }, SnapMode.Edges);
                // A drag down and to the left pins TopRight; up-right and zero-component drags pin
                // BottomLeft.
                if (end.Y > start.Y && end.X < start.X)
                    this.TopRight = start;
                else
                    this.BottomLeft = start;
            }
        }
        /// <summary>
        /// Point on the top side, view.StartX along the rotation axis from the top-left corner;
        /// GetLeftPortY gives its Y. With rotation 0, TopLeft (-50,-30) and StartX 20 the point is
        /// (-30,-30).
        /// </summary>
        public override double GetTopPortX(ShapeView view)
        {
            return this.TopLeftX + view.StartX * Rotation.Cos;
        }
        public override double GetLeftPortY(ShapeView view)
        {
            return this.TopLeftY + view.StartX * Rotation.Sin;
        }
        /// <summary>
        /// Same on the bottom side, measured from the bottom-left corner; its Y comes from
        /// GetRightPortY.
        /// </summary>
        public override double GetBottomPortX(ShapeView view)
        {
            return this.BottomLeftX + view.StartX * Rotation.Cos;
        }
        public override double GetRightPortY(ShapeView view)
        {
            return this.BottomLeftY + view.StartX * Rotation.Sin;
        }
        /// <summary>
        /// Variants that measure view.EndX instead of view.StartX.
        /// </summary>
        public override double GetTopPortXFromEnd(ShapeView view)
        {
            return this.TopLeftX + view.EndX * Rotation.Cos;
        }
        public override double GetLeftPortYFromEnd(ShapeView view)
        {
            return this.TopLeftY + view.EndX * Rotation.Sin;
        }
        public override double GetBottomPortXFromEnd(ShapeView view)
        {
            return this.BottomLeftX + view.EndX * Rotation.Cos;
        }
        public override double GetRightPortYFromEnd(ShapeView view)
        {
            return this.BottomLeftY + view.EndX * Rotation.Sin;
        }
        /// <summary>
        /// Uses the view's corners, not this shape's, so the result is the midpoint of the view's
        /// left side.
        /// </summary>
        public override double LeftMidX(ShapeView view)
        {
            return (view.TopLeftX + view.BottomLeftX) / 2d;
        }
        public override double LeftMidY(ShapeView view)
        {
            return (view.TopLeftY + view.BottomLeftY) / 2d;
        }
        /// <summary>
        /// Midpoint of the view's right side, again from the view's corners.
        /// </summary>
        public override double RightMidX(ShapeView view)
        {
            return (view.TopRightX + view.BottomRightX) / 2d;
        }
        public override double RightMidY(ShapeView view)
        {
            return (view.TopRightY + view.BottomRightY) / 2d;
        }
        /// <summary>
        /// Handles are built on demand because the arrow follows the rotation handle's angle,
        /// turned back by 180 degrees.
        /// </summary>
        public override GraphicsPath RotationHandlePath(double scale)
        {
            if (rotationHandle == null)
                CreateHandles();
            return BuildRotationArrow(new Placement(rotationHandle.Angle.Degrees - 180), scale);
        }
        /// <summary>
        /// Builds four 3D points from the view's start and end, each with -Width/2 and then
        /// +Width/2 as the middle component: start-, start+, end-, end+. The segments take points
        /// 1–3 and 0–2, so they share the middle two.
        /// </summary>
        public override ICollection<BezierSegment> CreateBezierSegments(ShapeView view)
        {
            var points = new List<Coordinate>
            {
                new Coordinate(view.StartX, view.StartY),
                new Coordinate(view.EndX, view.EndY)
            };

            var offsets = new List<double>() { -Width / 2, Width / 2 };
            // Components 0 and 1 of each coordinate become the first and third components of the
            // Point3. The query is lazy and is enumerated once for each segment.
            var t = points.SelectMany(p => offsets, (p, offset) => new Point3(p[0], offset, p[1]));
            return new List<BezierSegment>
            {
                new BezierSegment(t.Skip(1).Take(3)),
                new BezierSegment(t.Take(3))
            };
        }
        /// <summary>
        /// Width is set through the field, so no clamp applies; Depth goes through its setter.
        /// </summary>
        protected override void ResetDefaults()
        {
            base.ResetDefaults();
            width = 60d;
            Depth = 100d;
        }
        /// <summary>
        /// The current values act as defaults, so a missing key leaves that size unchanged. Values
        /// read pass through the setters and their clamps.
        /// </summary>
        protected override void ReadSettings(Persistence2.IValueStore store, string prefix)
        {
            Width = store.Read(prefix + ".Width", width);
            Depth = store.Read(prefix + ".Depth", base.Depth);
        }
        /// <summary>
        /// Places each handle on the current geometry and points it outward: the top and bottom
        /// side midpoints at rotation -90 and +90, the right side midpoint at rotation, the left
        /// side midpoint at +180, and the corners at ±45 and ±135.
        /// </summary>
        protected override void UpdateHandles()
        {
            base.UpdateHandles();
            topHandle.X = (this.TopLeftX + this.TopRightX) / 2d;
            topHandle.Y = (this.TopLeftY + this.TopRightY) / 2d;
            topHandle.ShowsDirection = true;
            topHandle.Direction.Degrees = Rotation.Degrees - 90;
            rightHandle.X = BottomEdgeX;
            rightHandle.Y = BottomEdgeY;
            rightHandle.ShowsDirection = true;
            rightHandle.Direction.Degrees = Rotation.Degrees;
            bottomHandle.X = (this.BottomLeftX + this.BottomRightX) / 2d;
            bottomHandle.Y = (this.BottomLeftY + this.BottomRightY) / 2d;
            bottomHandle.ShowsDirection = true;
            bottomHandle.Direction.Degrees = Rotation.Degrees + 90;
            // CenterX/CenterY give the left side midpoint, so the left handle sits on the left
            // side.
            leftHandle.X = CenterX;
            leftHandle.Y = CenterY;
            leftHandle.ShowsDirection = true;
            leftHandle.Direction.Degrees = Rotation.Degrees + 180;
            topLeftHandle.X = TopLeftX;
            topLeftHandle.Y = TopLeftY;
            topLeftHandle.ShowsDirection = true;
            topLeftHandle.Direction.Degrees = Rotation.Degrees - 135;
            bottomLeftHandle.X = BottomLeftX;
            bottomLeftHandle.Y = BottomLeftY;
            bottomLeftHandle.ShowsDirection = true;
            bottomLeftHandle.Direction.Degrees = Rotation.Degrees + 135;
            topRightHandle.X = TopRightX;
            topRightHandle.Y = TopRightY;
            topRightHandle.ShowsDirection = true;
            topRightHandle.Direction.Degrees = Rotation.Degrees - 45;
            bottomRightHandle.X = BottomRightX;
            bottomRightHandle.Y = BottomRightY;
            bottomRightHandle.ShowsDirection = true;
            bottomRightHandle.Direction.Degrees = Rotation.Degrees + 45;
            // Only the hidden center handle sits on Position itself.
            centerHandle.X = PositionX;
            centerHandle.Y = PositionY;
            rotationHandle.CenterX = PivotX;
            rotationHandle.CenterY = PivotY;
            // During a rotation drag originalHandleAngle is set, so the snapped angle chosen by
            // DragRotation is kept. Otherwise the angle resets to its resting value, Rotation +
            // 180.
            if (originalHandleAngle.IsEmpty)
            {
                rotationHandle.Angle.Degrees = Rotation.Degrees + 180;
            }
            rotationHandle.Radius = 15;
        }
        /// <summary>
        /// originalWidth is set only once ApplyDrag has run, so a drag that never moved commits
        /// nothing. Otherwise the last position is applied as a preview, the container tracks the
        /// change (with false), and the same position is applied again as the commit.
        /// </summary>
        protected override void EndDrag(object handle, double x, double y, bool constrain, DragContext context)
        {
            if (!double.IsNaN(originalWidth))
            {
                this.ApplyDrag(handle, x, y, constrain, context, DragMode.Preview);
                Container.TrackChange(this, false);
                this.ApplyDrag(handle, x, y, constrain, context, DragMode.Commit);
            }
            // Clearing every sentinel and pendingChange makes the next drag capture fresh
            // originals and open a new tracked change.
            originalWidth = double.NaN;
            originalDepth = double.NaN;
            originalX = double.NaN;
            originalY = double.NaN;
            originalRotation = new Placement();
            originalHandleAngle = new Placement();
            pendingChange = null;
        }
        /// <summary>
        /// Entry point for every handle drag event. Silent mode removes propagation from the flags
        /// passed to the drag methods, and a null handle is ignored before any change is tracked.
        /// </summary>
        protected override void ApplyDrag(object handle, double x, double y, bool constrain, DragContext context, DragMode mode)
        {
            ConstraintFlags overrideType = ConstraintFlags.Propagate;
            if (mode == DragMode.Silent)
                overrideType = ConstraintFlags.None;

            if (handle == null)
                return;

            // One tracked change per drag: created on the first call and cleared in EndDrag.
            if (pendingChange == null)
                pendingChange = Container.TrackChange(this);

            // The originals are captured only on the first call of a drag. Keep-ratio resizing and
            // constrained moves therefore compare against the state before the drag, not the
            // previous frame.
            if (double.IsNaN(originalX))
                originalX = PositionX;
            if (double.IsNaN(originalY))
                originalY = PositionY;
            if (double.IsNaN(originalWidth))
                originalWidth = Width;
            if (double.IsNaN(originalDepth))
                originalDepth = Depth;
            if (originalRotation.IsEmpty)
                originalRotation = Rotation.Clone();
            // Dispatch compares the handle with Equals against the stored handle fields. Anything
            // else, including the base handles, goes to the base class.
            if (handle.Equals(centerHandle))
            {
                DragCenter(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(topHandle))
            {
                DragTop(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(bottomHandle))
            {
                DragBottom(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(rightHandle))
            {
                DragRight(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(leftHandle))
            {
                DragLeft(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(topLeftHandle))
            {
                DragTopLeft(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(bottomLeftHandle))
            {
                DragBottomLeft(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(topRightHandle))
            {
                DragTopRight(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(bottomRightHandle))
            {
                DragBottomRight(x, y, constrain, context, mode, overrideType);
            }
            else if (handle.Equals(rotationHandle))
            {
                DragRotation(x, y, mode, overrideType);
            }
            else
            {
                base.ApplyDrag(handle, x, y, constrain, context, mode);
                // After a move, the rotation handle returns to its resting angle and the rotation
                // constraint is re-run as a preview.
                if (handle == moveHandle)
                {
                    rotationHandle.Angle.Degrees = Rotation.Degrees + 180d;
                    Constrain(rotationHandle.GetPosition(), ConstraintFlags.Rotation | overrideType, DragMode.Preview);
                }
            }
        }
        /// <summary>
        /// Rotation snaps to quarter turns relative to the current rotation, judged from the
        /// pointer's offset from the pivot. The first call saves the handle angle, which also stops
        /// UpdateHandles from resetting it.
        /// </summary>
        private void DragRotation(double x, double y, DragMode mode, ConstraintFlags flags)
        {
            if (originalHandleAngle.IsEmpty)
                originalHandleAngle = rotationHandle.Angle.Clone();
            double deltaX = (x - PivotX), deltaY = (y - PivotY);
            var p = new Placement(deltaY, deltaX);
            p.Subtract(Rotation);
            // A relative angle of 100 degrees rounds to 90; one of 200 degrees rounds to 180.
            var rounded = new Placement(System.Math.Round(p.Degrees / 90d) * 90d);
            var t = rotationHandle.Angle.Clone();
            rotationHandle.Angle.Degrees = Rotation.Degrees + rounded.Degrees;
            if (mode == DragMode.Commit)
            {
                // angle equals 180 minus the rounded offset. A rounded offset of ±90 gives 90 or
                // 270, whose remainder modulo 180 is 90 > 45, so Depth and Width swap; 0 or 180
                // causes no swap. A quarter turn combined with the swap leaves the outline in
                // place and changes only the axis direction.
                double angle = Rotation.Degrees - rotationHandle.Angle.Degrees + 180;
                if (System.Math.Abs(angle) % 180 > 45d)
                {
                    double depth = Depth;
                    Depth = Width;
                    Width = depth;
                }
                // The resting handle angle is Rotation + 180, so leaving the pointer on that side
                // (rounded 180) keeps Rotation unchanged. Pulling it to the opposite side (rounded
                // 0) turns the shape by 180 degrees.
                Rotation.Degrees = rotationHandle.Angle.Degrees - 180d;
                Constrain(rotationHandle.GetPosition(), ConstraintFlags.Rotation, mode);
            }
            else if (System.Math.Abs(t.Degrees - rotationHandle.Angle.Degrees) > 0.001)
                Constrain(rotationHandle.GetPosition(), ConstraintFlags.Rotation | flags, DragMode.Preview);
        }
        /// <summary>
        /// Resizes with the top-left corner pinned. In local coordinates (see ToLocal) the new
        /// Depth is the distance from the left side to the pointer, and the new Width the distance
        /// from the top side. Depth 100 and a pointer at local X 70 give 50 + 70 = 120.
        /// </summary>
        private void DragBottomRight(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = TopLeft;
            PointF p = ToLocal(x, y);
            this.Depth += p.X - 0.5 * Depth;
            // If the pointer passes the top side, Width turns negative with a magnitude of at
            // least 2, while Depth stops at 0.5.
            Width += p.Y - 0.5 * Width;

            // Resizing happens around Position, which moves every corner; setting the saved corner
            // again translates the shape back. The step repeats after each size change for the
            // same reason.
            TopLeft = kenOld;
            // Snap corrections are added only for the moving sides: the right side adjusts Depth
            // and the bottom side adjusts Width.
            Depth += DragContext.Snap(context, new LineSegment[] { RightEdge }, SnapMode.Edges);
            Width += DragContext.Snap(context, new LineSegment[] { BottomEdge }, SnapMode.Edges);
            TopLeft = kenOld;
            // Keep-ratio raises whichever size grew less to match the other's ratio against the
            // originals. With original Depth 100 and Width 60 and current values 150 and 66, the
            // ratios are 1.5 and 1.1, so Width becomes 90.
            if (keepRatio)
            {
                double relScale = Depth / originalDepth;
                double relScale2 = Width / originalWidth;
                if (relScale > relScale2)
                {
                    Width = originalWidth * relScale;
                }
                else
                {
                    Depth = originalDepth * relScale2;
                }
            }
            TopLeft = kenOld;
            // All four corner drags pass the left handle's position to Constrain.
            Constrain(leftHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Mirror of DragBottomRight with the bottom-left corner pinned. Local Y is negated because
        /// the top side lies toward negative local Y.
        /// </summary>
        private void DragTopRight(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = BottomLeft;
            PointF p = ToLocal(x, y);
            Depth += p.X - 0.5 * Depth;
            Width += -p.Y - 0.5 * Width;

            BottomLeft = kenOld;
            Depth += DragContext.Snap(context, new LineSegment[] { RightEdge }, SnapMode.Edges);
            Width += DragContext.Snap(context, new LineSegment[] { TopEdge }, SnapMode.Edges);
            BottomLeft = kenOld;
            if (keepRatio)
            {
                double relScale = Depth / originalDepth;
                double relScale2 = Width / originalWidth;
                if (relScale > relScale2)
                {
                    Width = originalWidth * relScale;
                }
                else
                {
                    Depth = originalDepth * relScale2;
                }
            }
            BottomLeft = kenOld;
            Constrain(leftHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// The top-right corner is pinned. Local X is negated because the left side lies at
        /// negative local X.
        /// </summary>
        private void DragBottomLeft(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = TopRight;
            PointF p = ToLocal(x, y);
            Depth += -p.X - 0.5 * Depth;
            Width += p.Y - 0.5 * Width;

            TopRight = kenOld;
            Depth += DragContext.Snap(context, new LineSegment[] { LeftEdge }, SnapMode.Edges);
            Width += DragContext.Snap(context, new LineSegment[] { BottomEdge }, SnapMode.Edges);
            TopRight = kenOld;
            if (keepRatio)
            {
                double relScale = Depth / originalDepth;
                double relScale2 = Width / originalWidth;
                if (relScale > relScale2)
                {
                    Width = originalWidth * relScale;
                }
                else
                {
                    Depth = originalDepth * relScale2;
                }
            }
            TopRight = kenOld;
            Constrain(leftHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Both local axes are negated and the bottom-right corner is pinned.
        /// </summary>
        private void DragTopLeft(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = BottomRight;
            PointF p = ToLocal(x, y);
            Depth += -p.X - 0.5 * Depth;
            Width += -p.Y - 0.5 * Width;

            BottomRight = kenOld;
            Depth += DragContext.Snap(context, new LineSegment[] { LeftEdge }, SnapMode.Edges);
            Width += DragContext.Snap(context, new LineSegment[] { TopEdge }, SnapMode.Edges);
            BottomRight = kenOld;
            if (keepRatio)
            {
                double relScale = Depth / originalDepth;
                double relScale2 = Width / originalWidth;
                if (relScale > relScale2)
                {
                    Width = originalWidth * relScale;
                }
                else
                {
                    Depth = originalDepth * relScale2;
                }
            }
            BottomRight = kenOld;
            Constrain(leftHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Changes only Depth while the right side stays fixed: the top-right corner is restored
        /// after the resize and the bottom-right corner after snapping. Width then returns to its
        /// original value or, with keep-ratio, scales by the Depth ratio. A Width change is
        /// symmetric about the axis, so the right side stays on its line.
        /// </summary>
        private void DragLeft(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            // Kept as doubles, so pinning avoids a round trip through float.
            double kenOld = TopRightX;
            double kenOld2 = TopRightY;
            PointF p = ToLocal(x, y);
            Depth += -p.X - 0.5 * Depth;

            TopRightX = kenOld;
            TopRightY = kenOld2;
            PointF corner = BottomRight;
            Depth += DragContext.Snap(context, new LineSegment[] { LeftEdge }, SnapMode.Edges);

            BottomRight = corner;
            if (keepRatio)
            {
                Width = originalWidth * Depth / originalDepth;
            }
            else
                Width = originalWidth;
            Constrain(leftHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Mirror of DragLeft with the left side fixed; here Constrain receives the right handle's
        /// position.
        /// </summary>
        private void DragRight(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            double kenOld = TopLeftX;
            double kenOld2 = TopLeftY;
            PointF p = ToLocal(x, y);
            this.Depth += p.X - 0.5 * Depth;

            TopLeftX = kenOld;
            TopLeftY = kenOld2;
            PointF corner = BottomLeft;
            Depth += DragContext.Snap(context, new LineSegment[] { RightEdge }, SnapMode.Edges);

            BottomLeft = corner;
            if (keepRatio)
            {
                Width = originalWidth * Depth / originalDepth;
            }
            else
                Width = originalWidth;
            Constrain(rightHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Changes Width while the top side stays fixed. kiY is the growth that puts the bottom
        /// side at the pointer, and Position moves half of it toward the bottom. With Width 60,
        /// rotation 0, Position (0,0) and pointer Y 40: kiY is 10, Position Y becomes 5 and Width
        /// 70, so the top stays at -30 and the bottom reaches 40.
        /// </summary>
        private void DragBottom(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = TopLeft;
            PointF p = ToLocal(x, y);
            double kiY = p.Y - 0.5f * this.width;
            double kiX = -kiY * Rotation.Sin;
            double kiZ = kiY * Rotation.Cos;
            PositionX += 0.5 * kiX;
            PositionY += 0.5 * kiZ;
            Width += kiY;
            PointF corner = TopLeft;
            Width += DragContext.Snap(context, new LineSegment[] { BottomEdge }, SnapMode.Edges);

            TopLeft = corner;
            if (keepRatio)
            {
                // Depth changes around Position and moves the left side. The TopLeft restore below
                // shifts the shape back, so with keep-ratio the shape grows away from the left
                // side.
                Depth = originalDepth * Width / originalWidth;
            }
            else
                Depth = originalDepth;
            // Restores the corner from before this frame's resize, removing any drift from the
            // snap and Depth steps.
            TopLeft = kenOld;
            Constrain(bottomHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Mirror of DragBottom with the bottom side fixed. kiY is the growth needed for the top
        /// side, at local -Width/2, to reach the pointer, and Position moves half of it toward the
        /// top.
        /// </summary>
        private void DragTop(double x, double y, bool keepRatio, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PointF kenOld = BottomLeft;
            PointF p = ToLocal(x, y);
            double kiY = -(p.Y + 0.5f * this.width);
            double kiX = kiY * Rotation.Sin;
            double kiZ = -kiY * Rotation.Cos;
            PositionX += 0.5 * kiX;
            PositionY += 0.5 * kiZ;
            Width += kiY;
            PointF corner = BottomLeft;
            Width += DragContext.Snap(context, new LineSegment[] { TopEdge }, SnapMode.Edges);

            BottomLeft = corner;
            if (keepRatio)
            {
                Depth = originalDepth * Width / originalWidth;
            }
            else
                Depth = originalDepth;
            BottomLeft = kenOld;
            Constrain(topHandle.GetPosition(), ConstraintFlags.Size | flags, mode);
        }
        /// <summary>
        /// Moves Position to the pointer and snaps it against the current corners and sides. With
        /// constrain, the move from the original position is limited to horizontal, vertical or a
        /// 45 degree diagonal.
        /// </summary>
        private void DragCenter(double x, double y, bool constrain, DragContext context, DragMode mode, ConstraintFlags flags)
        {
            PositionX = x;
            PositionY = y;
            Position = DragContext.Snap(Position, context, new PointF[] { TopLeft, BottomLeft, TopRight, BottomRight }, new LineSegment[] { LeftEdge, BottomEdge, TopEdge, RightEdge }, SnapMode.Edges);
            if (constrain)
            {
                // The move angle is counted in eighth turns, and an odd count means the nearest
                // direction is diagonal. A move from (0,0) to (30,20) gives 0.59 rad / 0.785 =
                // 0.75, which rounds to 1, so both offsets become 30 and the result is (30,30). A
                // move to (30,5) rounds to 0 and is horizontal, giving (30,0).
                if (System.Math.Round(System.Math.Atan2(PositionY - originalY, PositionX - originalX) / (System.Math.PI / 4d)) % 2d != 0)
                {
                    // Y is updated first, but that leaves the larger of the two magnitudes
                    // unchanged, so X receives the same magnitude.
                    PositionY = originalY + System.Math.Sign(PositionY - originalY) * System.Math.Max(System.Math.Abs(PositionY - originalY), System.Math.Abs(PositionX - originalX));
                    PositionX = originalX + System.Math.Sign(PositionX - originalX) * System.Math.Max(System.Math.Abs(PositionY - originalY), System.Math.Abs(PositionX - originalX));
                }
                else if ((System.Math.Abs(PositionX - originalX) > System.Math.Abs(PositionY - originalY)))
                    PositionY = originalY;
                else
                    PositionX = originalX;
            }
            Constrain(centerHandle.GetPosition(), ConstraintFlags.Position | flags, mode);
        }
        /// <summary>
        /// Rotates the pointer's offset from Position into shape axes: X along the rotation
        /// direction toward the right side, Y toward the bottom side. With rotation 90, an offset
        /// of (0,10) maps to (10,0).
        /// </summary>
        private PointF ToLocal(double x, double y)
        {
            double deltaX = (x - PositionX), deltaY = (y - PositionY);
            var k = (float)(deltaX * Rotation.Cos + deltaY * Rotation.Sin);
            var l = (float)(-deltaX * Rotation.Sin + deltaY * Rotation.Cos);
            return new PointF(k, l);
        }
    }
}
