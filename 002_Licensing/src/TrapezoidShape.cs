/*
 * Models an audience zone as a trapezoid built from a few values: a center point (PositionX,
 * PositionY), a depth along Orientation held in Scale, and two edge widths, FrontEdge and
 * BackEdge, each centered on one end of that depth axis. Each corner and midpoint property is
 * computed from those values, and each of their setters translates the whole shape instead of
 * resizing it. Outline building (BuildPath, BuildPaths), per-area cross-sections (the GetArea
 * methods and BuildRenderItems) and persistence all read that same geometry. Editing uses ten
 * handles that GetHandles creates once and SyncDragHandle places. HandleDragMove sends each handle
 * move to its own Drag method, and ApplyResize runs the final move and then clears the values
 * captured at the start of the drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;
using BRASATRA.Focus.Model;
using TELVETIX.SB.Base;
using System.CodeDom;

namespace Licensing
{
    /// <summary>
    /// A <see cref="AudienceZone"/> that is trapezoidal in shape. The width of the front and back 
    /// edges are individually controlled.
    /// </summary>
    /// <remarks>
    /// This class defines a trapezoid with the long axis horizontal in its initial state. 
    /// The rotation property can be used to orient it in any direction.
    /// </remarks>
    class TrapezoidShape : AudienceZone
    {
        #region Construction and Disposal
        /// <summary>
        /// NaN in the saved fields means "not captured yet". HandleDragMove fills each one on the
        /// first move of a drag, and ApplyResize sets them back to NaN when the drag ends.
        /// </summary>
        public TrapezoidShape()
        {
            SavedDepth = double.NaN;
            SavedBackEdgeValue = double.NaN;
            SavedFrontEdgeValue = double.NaN;
            SavedOrientationValue = double.NaN;
            SavedOriginYValue = double.NaN;
            // A freshly constructed Angle2 is the state that DragAngle, SyncDragHandle and
            // HandleDragMove test with IsEmpty to tell whether an angle drag is under way.
            OrientationVector = new global::Geometry.Angle2();
            InitializeDefaults();
        }
        /// <summary>
        /// Runs the default constructor first, so the sentinels and defaults are set before the
        /// geometry is assigned. Depth goes into Scale, which is clamped to at least 0.5, and the
        /// edges are clamped to at least 2. GetHandles is called last so the handles exist and are
        /// placed on the final corners.
        /// </summary>
        public TrapezoidShape(double X, double Y, double Depth, double FrontEdge, double BackEdge, global::Geometry.Angle2 Rotation)
            : this()
        {
            Orientation = Rotation;
            PositionX = X;
            PositionY = Y;
            Scale = Depth;
            this.FrontEdge = FrontEdge;
            this.BackEdge = BackEdge;
            GetHandles();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// BaseX is the same value as PositionX. Adding the difference to PositionX therefore works
        /// out to a plain assignment, in the same pattern that the corner setters below use.
        /// </summary>
        protected override double BaseX
        {
            get { return PositionX; }
            set
            {
                // The difference is taken before PositionX changes, because reading BaseX
                // afterwards would give zero.
                double D = value - BaseX;
                PositionX = PositionX + D;
            }
        }
        protected override double BaseY
        {
            get { return PositionY; }
            set
            {
                double D = value - BaseY;
                PositionY = PositionY + D;
            }
        }
        /// <summary>
        /// Get or set the X-position of the midpoint between the front-left and front-right corners.
        /// </summary>
        public double CenterX
        {
            // Works out to PositionX + Sine * (FrontEdge + BackEdge) / 4, because the Scale terms
            // of Angle2 and Stroke cancel. At orientation 0 it is simply PositionX.
            get { return (Angle2 + Stroke) / 2; }
            set
            {
                // Moving this midpoint translates the whole trapezoid by the same offset, and no
                // dimension changes.
                double D = value - CenterX;
                PositionX = PositionX + D;
            }
        }

        /// <summary>
        /// Get or set the Y-position of the midpoint between the front-left and front-right corners.
        /// </summary>
        public double CenterY
        {
            // Works out to PositionY - Cosine * (FrontEdge + BackEdge) / 4. With orientation 0,
            // PositionY 10, FrontEdge 4 and BackEdge 8, it gives 10 - 12/4 = 7.
            get { return (Opacity + Tilt) / 2; }
            set
            {
                double D = value - CenterY;
                PositionY = PositionY + D;
            }
        }

        public double BackCenterX
        {
            // Midpoint of the Margin and Depth corners, the side facing the one that CenterX
            // measures. It works out to PositionX - Sine * (FrontEdge + BackEdge) / 4.
            get { return (Margin + Depth) / 2; }
            set
            {
                // Like the other point setters, this only translates the shape.
                double D = value - BackCenterX;
                PositionX = PositionX + D;
            }
        }

        public double BackCenterY
        {
            // Works out to PositionY + Cosine * (FrontEdge + BackEdge) / 4, the mirror of CenterY
            // across the depth axis.
            get { return (Padding + Weight) / 2; }
            set
            {
                double D = value - BackCenterY;
                PositionY = PositionY + D;
            }
        }

        public virtual double FrontEdge
        {
            get { return frontEdge; }
            // Values under 2 are stored as 2, so setting 0.5 leaves FrontEdge at 2. The Length
            // setter relies on this clamp to detect when its change was cut short.
            set { frontEdge = Math.Max(2, value); }
        }

        public virtual double BackEdge
        {
            get { return backEdge; }
            // The same lower bound of 2 applies to BackEdge.
            set { backEdge = Math.Max(2, value); }
        }

        public double Length
        {
            // Length is the mean edge width. With FrontEdge 4 and BackEdge 10 it is 7.
            get { return (FrontEdge + BackEdge) / 2; }
            set
            {
                // Both edges move by the same amount D, so the difference between them is kept
                // unless a clamp interferes.
                double D = value - Length;
                double newFrontEdge = FrontEdge + D;
                double newBackEdge = BackEdge + D;

                FrontEdge = newFrontEdge;
                BackEdge = newBackEdge;
                // If a clamp raised FrontEdge above its request, BackEdge gives up the excess so
                // that the sum still matches. Otherwise any clamp on BackEdge is paid for by
                // FrontEdge. For example, FrontEdge 4 and BackEdge 10 set to Length 2 give D = -5.
                // FrontEdge asks for -1 and becomes 2, which is 3 too many, so BackEdge goes from
                // 5 to 2 and Length ends at 2. When neither edge is clamped, both corrections are
                // zero.
                if (Math.Abs(FrontEdge - newFrontEdge) > 0.001) BackEdge = BackEdge - (FrontEdge - newFrontEdge);
                else FrontEdge = FrontEdge - (BackEdge - newBackEdge);
            }
        }

        /// <summary>
        /// Thickness is only another name for Scale, the depth along Orientation, so it shares the
        /// 0.5 minimum.
        /// </summary>
        public override double Thickness
        {
            get { return Scale; }
            set { Scale = value; }
        }

        public override double Scale
        {
            get
            { return base.Scale; }
            // The lower bound keeps Scale above zero, which the divisions by Scale in
            // GetFrontLeftEdgeAt, GetFrontRightEdgeAt and InterpolateWidth depend on.
            set { base.Scale = Math.Max(0.5, value); }
        }
        /// <summary>
        /// Get the angle between the two sides that join the front and back edges.
        /// </summary>
        public global::Geometry.Angle2 Axis
        {
            get
            {
                // Takes the direction from the Margin/Padding corner to the Depth/Weight corner
                // and subtracts the direction from the Angle2/Opacity corner to the Stroke/Tilt
                // corner. The result is the angle between the two sides that join the edges, and
                // it is zero when the edges are equal. The corner drag methods round this angle
                // when Constrain is set.
                global::Geometry.Angle2 Result = new global::Geometry.Angle2(Weight - Padding, Depth - Margin);
                Result.Subtract(new global::Geometry.Angle2(Tilt - Opacity, Stroke - Angle2));
                return Result;
            }
        }

        /// <summary>
        /// Get or set the X-position of the front-left corner.
        /// </summary>
        public override double Angle2
        {
            // Adds half of FrontEdge, perpendicular to Orientation, to the front-edge center
            // (Width, Height). Margin and Padding subtract the same half, so these two corners are
            // the ends of the front edge.
            get { return Width + Orientation.Sine * FrontEdge / 2; }
            set
            {
                double D = value - Angle2;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get or set the Y-position of the front-left corner.
        /// </summary>
        public override double Opacity
        {
            // The perpendicular offset uses -Cosine for Y where X used +Sine. At orientation 0
            // this gives Height - FrontEdge/2.
            get { return Height - Orientation.Cosine * FrontEdge / 2; }
            set
            {
                double D = value - Opacity;
                PositionY = PositionY + D;
            }
        }
        /// <summary>
        /// Get or set the X-position of the back-left corner.
        /// </summary>
        public override double Margin
        {
            // The other end of the front edge. At orientation 0, with Width 7, Height 10 and
            // FrontEdge 4, the two ends are (7, 8) for Angle2/Opacity and (7, 12) for
            // Margin/Padding.
            get { return Width - Orientation.Sine * FrontEdge / 2; }
            set
            {
                double D = value - Margin;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get or set the Y-position of the back-left corner.
        /// </summary>
        public override double Padding
        {
            // Mirrors Opacity around Height, at Height + Cosine * FrontEdge / 2.
            get { return Height + Orientation.Cosine * FrontEdge / 2; }
            set
            {
                double D = value - Padding;
                PositionY = PositionY + D;
            }
        }
        /// <summary>
        /// Get or set the x-position of the center of the front edge.
        /// </summary>
        public override double Width
        {
            // Center of the front edge, half the depth behind PositionX along Orientation. With
            // PositionX 10, Scale 6 and orientation 0 it is 7.
            get { return PositionX - Orientation.Cosine * Scale / 2; }
            set
            {
                double D = value - Width;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get or set the y-position of the center of the front edge.
        /// </summary>
        public override double Height
        {
            // The Y counterpart of Width, using Sine for the offset along Orientation.
            get { return PositionY - Orientation.Sine * Scale / 2; }
            set
            {
                double D = value - Height;
                PositionY = PositionY + D;
            }
        }

        /// <summary>
        /// Get the x-position of the center of the back edge.
        /// </summary>
        public override double Width2
        {
            // Center of the back edge, half the depth ahead of PositionX. With the same numbers as
            // Width it is 13, so Width2 - Width equals Scale at orientation 0.
            get { return PositionX + Orientation.Cosine * Scale / 2; }
            protected set
            {
                double D = value - Width2;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get the y-position of the center of the back edge.
        /// </summary>
        public override double Height2
        {
            // The Y counterpart of Width2. This setter is protected, but like the others it only
            // translates the shape.
            get { return PositionY + Orientation.Sine * Scale / 2; }
            protected set
            {
                double D = value - Height2;
                PositionY = PositionY + D;
            }
        }

        /// <summary>
        /// Get or set the X-position of the front-right corner.
        /// </summary>
        public override double Stroke
        {
            // One end of the back edge, offset from (Width2, Height2) in the same way that Angle2
            // is offset from the front-edge center, but using BackEdge.
            get
            { return Width2 + Orientation.Sine * BackEdge / 2; }
            set
            {
                double D = value - Stroke;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get or set the Y-position of the front-right corner.
        /// </summary>
        public override double Tilt
        {
            // Paired with Stroke. Depth and Weight give the other end of the back edge.
            get { return Height2 - Orientation.Cosine * BackEdge / 2; }
            set
            {
                double D = value - Tilt;
                PositionY = PositionY + D;
            }
        }
        /// <summary>
        /// Get or set the X-position of the back-right corner.
        /// </summary>
        public override double Depth
        {
            // The other end of the back edge, at Width2 - Sine * BackEdge / 2.
            get { return Width2 - Orientation.Sine * BackEdge / 2; }
            set
            {
                double D = value - Depth;
                PositionX = PositionX + D;
            }
        }
        /// <summary>
        /// Get or set the Y-position of the back-right corner.
        /// </summary>
        public override double Weight
        {
            // At orientation 0 this is Height2 + BackEdge / 2.
            get { return Height2 + Orientation.Cosine * BackEdge / 2; }
            set
            {
                double D = value - Weight;
                PositionY = PositionY + D;
            }
        }

        /// <summary>
        /// Get or set the position of the front-left corner of the trapezoid.
        /// </summary>
        public System.Drawing.PointF FrontLeftPoint
        {
            // Coordinates are narrowed from double to float for System.Drawing, so very large or
            // very precise values lose precision here.
            get { return new System.Drawing.PointF((float)Angle2, (float)Opacity); }
            set
            {
                // Each coordinate setter moves the whole shape. Setting X and then Y lands the
                // corner on the given point without changing any size.
                Angle2 = value.X;
                Opacity = value.Y;
            }
        }

        /// <summary>
        /// Get or set the position of the back-left corner of the trapezoid.
        /// </summary>
        public System.Drawing.PointF BackLeftPoint
        {
            get { return new System.Drawing.PointF((float)Margin, (float)Padding); }
            set
            {
                // Because these setters only translate, the drag code uses them to pin a point
                // back in place after a size change.
                Margin = value.X;
                Padding = value.Y;
            }
        }

        /// <summary>
        /// Get or set the position of the front-right corner of the trapezoid.
        /// </summary>
        public System.Drawing.PointF FrontRightPoint
        {
            get { return new System.Drawing.PointF((float)Stroke, (float)Tilt); }
            set
            {
                Stroke = value.X;
                Tilt = value.Y;
            }
        }

        /// <summary>
        /// Get or set the position of the back-right corner of the trapezoid.
        /// </summary>
        public System.Drawing.PointF BackRightPoint
        {
            get { return new System.Drawing.PointF((float)Depth, (float)Weight); }
            set
            {
                // Depth here is the X of a corner and has nothing to do with the Depth key written
                // to the stores, which holds Scale.
                Depth = value.X;
                Weight = value.Y;
            }
        }

        /// <summary>
        /// Get or set the midpoint between the front-left and front-right corners.
        /// </summary>
        public System.Drawing.PointF CenterPoint
        {
            get { return new System.Drawing.PointF((float)CenterX, (float)CenterY); }
            set
            {
                // Moving CenterPoint moves the shape. DragBackMid uses this to pin the point while
                // Length and Scale change.
                CenterX = value.X;
                CenterY = value.Y;
            }
        }

        /// <summary>
        /// Get or set the midpoint between the back-left and back-right corners.
        /// </summary>
        public System.Drawing.PointF BackCenterPoint
        {
            get { return new System.Drawing.PointF((float)BackCenterX, (float)BackCenterY); }
            set
            {
                // DragFrontMid pins this midpoint in the same way while it resizes.
                BackCenterX = value.X;
                BackCenterY = value.Y;
            }
        }

        /// <summary>
        /// Get the trapezoid's front edge.
        /// </summary>
        public virtual Persistence2.Segment FrontSide
        { get { return new Persistence2.Segment(FrontLeftPoint, BackLeftPoint); } }


        /// <summary>
        /// Get the side between the back-left and back-right corners.
        /// </summary>
        public virtual Persistence2.Segment LeftSide
        { get { return new Persistence2.Segment(BackLeftPoint, BackRightPoint); } }


        /// <summary>
        /// Get the trapezoid's back edge.
        /// </summary>
        public virtual Persistence2.Segment BackSide
        { get { return new Persistence2.Segment(BackRightPoint, FrontRightPoint); } }

        /// <summary>
        /// Get the side between the front-right and front-left corners.
        /// </summary>
        public virtual Persistence2.Segment RightSide
        { get { return new Persistence2.Segment(FrontRightPoint, FrontLeftPoint); } }

        /// <summary>
        /// Get the corners of the trapezoid
        /// </summary>
        public System.Drawing.PointF[] Corners
        {
            // The corners are listed in perimeter order, so consecutive entries share a side.
            // FrontSide, LeftSide, BackSide and RightSide follow the same order.
            get { return new PointF[] { FrontLeftPoint, BackLeftPoint, BackRightPoint, FrontRightPoint }; }
        }

        /// <summary>
        /// Get the edges of the trapezoid.
        /// </summary>
        protected override Persistence2.Segment[] Handles
        { get { return new Persistence2.Segment[] { FrontSide, LeftSide, BackSide, RightSide }; } }
        #endregion

        #region Private Property Accessors
        /// <summary>
        /// These values are captured at the start of a drag so that constrained drags can scale
        /// from the starting size rather than from values already changed during the drag.
        /// </summary>
        protected double SavedDepth { get { return savedDepth; } set { savedDepth = value; } }
        protected double SavedBackEdgeValue { get { return savedBackEdge; } set { savedBackEdge = value; } }
        protected double SavedFrontEdgeValue { get { return savedFrontEdge; } set { savedFrontEdge = value; } }
        /// <summary>
        /// Despite their names, HandleDragMove stores BaseX and BaseY at the start of the drag
        /// here. DragAnchor measures constrained moves from this point.
        /// </summary>
        protected double SavedOrientationValue { get { return savedOrientation; } set { savedOrientation = value; } }
        protected double SavedOriginYValue { get { return savedOriginY; } set { savedOriginY = value; } }
        /// <summary>
        /// Holds the angle handle's direction when an angle drag starts, and is empty the rest of
        /// the time.
        /// </summary>
        protected global::Geometry.Angle2 OrientationVector { get { return orientationVector; } private set { orientationVector = value; } }

        /// <summary>
        /// Set only once, by GetHandles. SyncDragHandle and HandleDragMove assume they are not
        /// null.
        /// </summary>
        protected DraggableHandle LeftHandle { get { return leftHandle; } private set { leftHandle = value; } }
        protected DraggableHandle RightHandle { get { return rightHandle; } private set { rightHandle = value; } }
        protected DraggableHandle FrontMidHandle { get { return frontMidHandle; } private set { frontMidHandle = value; } }
        protected DraggableHandle BackMidHandle { get { return backMidHandle; } private set { backMidHandle = value; } }
        protected DraggableHandle FrontLeftHandle { get { return frontLeftHandle; } private set { frontLeftHandle = value; } }
        protected DraggableHandle BackLeftHandle { get { return backLeftHandle; } private set { backLeftHandle = value; } }
        protected DraggableHandle FrontRightHandle { get { return frontRightHandle; } private set { frontRightHandle = value; } }
        protected DraggableHandle BackRightHandle { get { return backRightHandle; } private set { backRightHandle = value; } }
        protected RadialHandle AngleHandle { get { return angleHandle; } private set { angleHandle = value; } }

        /// <summary>
        /// All writes in the shown code go through FrontEdge and BackEdge, so these fields hold
        /// values of at least 2.
        /// </summary>
        double frontEdge;
        double backEdge;
        /// <summary>
        /// The NaN state of these fields is the flag HandleDragMove checks before capturing.
        /// </summary>
        double savedDepth;
        double savedBackEdge;
        double savedFrontEdge;
        double savedOrientation;
        double savedOriginY;
        global::Geometry.Angle2 orientationVector;
        DraggableHandle leftHandle;
        DraggableHandle rightHandle;
        DraggableHandle frontMidHandle;
        DraggableHandle backMidHandle;
        DraggableHandle frontLeftHandle;
        DraggableHandle backLeftHandle;
        DraggableHandle frontRightHandle;
        DraggableHandle backRightHandle;
        RadialHandle angleHandle;
        #endregion

        #region Public Methods
        /// <summary>
        /// Set the angle between the front and back edges so that the object fits inside an angular extent.
        /// </summary>
        /// <param name="AngularExtent">The angular extent in radians</param>
        public virtual void SetBackEdgeFromAngle(double AngularExtent)
        {
            AngularExtent /= 2;
            // A negative extent gives a back edge narrower than the front edge, and the BackEdge
            // setter still keeps it at 2 or more.
            BackEdge = FrontEdge + 2 * Scale * Math.Tan(AngularExtent);
        }
        /// <summary>
        /// Set the angle between the front and back edges so that the object fits inside an angular extent
        /// </summary>
        /// <param name="AngularExtent">The angular extent in radians</param>
        public virtual void SetFrontEdgeFromAngle(double AngularExtent)
        {
            AngularExtent /= 2;
            FrontEdge = BackEdge - 2 * Scale * Math.Tan(AngularExtent);
        }
        public override string GetTypeName()
        {
            // This name is a fixed string that other code may match on.
            return "Trapezoid";
        }
        public override object SaveState()
        {
            // Builds a new trapezoid from the current position, depth, edges and a copy of
            // Orientation. The constructor clamps the values again and creates the copy's own
            // handles.
            TrapezoidShape cloneAEA = new TrapezoidShape(PositionX, PositionY, Scale, FrontEdge, BackEdge, Orientation.Copy());
            Geometry.Transform2(cloneAEA);
            return cloneAEA;
        }
        /// <summary>
        /// Create the drag handles.
        /// </summary>
        /// <returns>The drag handles of this object.</returns>
        public override List<DraggableHandle> GetHandles()
        {
            if (Anchor == null)
            {
                //Setup Move Handle
                Anchor = new DraggableHandle(0, 0, RunState.Running, this, false);
                // The move handle is created with RunState.Running and snapping off, while the
                // other handles are created with RunState.Idle.
                Anchor.snapEnabled = false;
                // Every handle shares the same two listeners: Moved goes to HandleDragMove, which
                // tells handles apart by sender, and DragEnded goes to ApplyResize.
                Anchor.DragEnded += ApplyResize;
                Anchor.Moved += HandleDragMove;

                //Create the other handles
                LeftHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                LeftHandle.DragEnded += ApplyResize;
                LeftHandle.Moved += HandleDragMove;

                RightHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                RightHandle.DragEnded += ApplyResize;
                RightHandle.Moved += HandleDragMove;

                FrontMidHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                FrontMidHandle.DragEnded += ApplyResize;
                FrontMidHandle.Moved += HandleDragMove;

                BackMidHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                BackMidHandle.DragEnded += ApplyResize;
                BackMidHandle.Moved += HandleDragMove;

                FrontLeftHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                FrontLeftHandle.DragEnded += ApplyResize;
                FrontLeftHandle.Moved += HandleDragMove;

                BackLeftHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                BackLeftHandle.DragEnded += ApplyResize;
                BackLeftHandle.Moved += HandleDragMove;

                FrontRightHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                FrontRightHandle.DragEnded += ApplyResize;
                FrontRightHandle.Moved += HandleDragMove;

                BackRightHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
                BackRightHandle.DragEnded += ApplyResize;
                BackRightHandle.Moved += HandleDragMove;

                // The angle handle starts pointing at Orientation + 180, the direction that
                // DragAngle treats as its resting position.
                AngleHandle = new RadialHandle(0, 0, 20, new global::Geometry.Angle2(Orientation.Degrees + 180), 1,
                    this, false);
                AngleHandle.Moved += HandleDragMove;
                AngleHandle.DragEnded += ApplyResize;

            }
            //List of all applied controls
            List<DraggableHandle> CreatedControls = GetDragHandles();
            // SyncDragHandle dereferences every handle, so it has to run after the creation block
            // above.
            SyncDragHandle();//update Handles          

            return CreatedControls;
        }

        /// <summary>
        /// Get the outline of the Trapezoid
        /// </summary>
        /// <returns></returns>
        public override System.Drawing.Drawing2D.GraphicsPath BuildPath()
        {
            GraphicsPath Result = new GraphicsPath();
            Result.AddLine(FrontSide.Start, FrontSide.End);
            Result.AddLine(LeftSide.Start, LeftSide.End);
            Result.AddLine(BackSide.Start, BackSide.End);
            Result.CloseFigure();
            return Result;
        }

        /// <summary>
        /// Get the path for a direction angle.
        /// </summary>
        /// <param name="DirectionAngle">The direction angle</param>
        /// <returns>The path for that direction angle</returns>
        public override GraphicsPath GetPath(double DirectionAngle)
        {
            // The default constructor does not create handles, so they are created here on first
            // use before AngleHandle is read.
            if (AngleHandle == null)
            {
                GetHandles();
            }

            // The handle direction minus a straight angle gives the shape's pointing direction,
            // which is passed on together with DirectionAngle.
            return BuildPath(new global::Geometry.Angle2(AngleHandle.Direction.Degrees - global::Geometry.Angle2.StraightAngle.Degrees), DirectionAngle);
        }

        /// <summary>
        /// Get the parts of a line that lie inside the trapezoid.
        /// </summary>
        /// <param name="OriginLocation">The X-position of a point on the line</param>
        /// <param name="DestinationLocation">The Y-position of a point on the line</param>
        /// <param name="IntersectionAngle">The direction of the line</param>
        /// <returns>A list of paths, one for each part, in the coordinates of the line</returns>
        public override List<GraphicsPath> BuildPaths(double OriginLocation, double DestinationLocation,
                                                global::Geometry.Angle2 IntersectionAngle)
        {
            List<PointF> IntersectionList = new List<PointF>();
            PointF P1 = Licensing.Geometry.IntersectSegmentLine(OriginLocation, DestinationLocation, IntersectionAngle, Stroke,
                                       Tilt, Angle2, Opacity);
            // A NaN coordinate from IntersectSegmentLine means that side was not crossed, so the
            // point is not added.
            if ((!float.IsNaN(P1.X)) && (!float.IsNaN(P1.Y))) IntersectionList.Add(P1);
            PointF P2 = Licensing.Geometry.IntersectSegmentLine(OriginLocation, DestinationLocation, IntersectionAngle, Angle2,
                                       Opacity, Margin, Padding);
            if ((!float.IsNaN(P2.X)) && (!float.IsNaN(P2.Y)))
            {
                // A line through a corner hits both sides that meet there and returns the same
                // point twice. Points equal to an earlier hit are therefore skipped.
                if ((IntersectionList.Count == 0) || (P1 != P2)) IntersectionList.Add(P2);
            }
            PointF P3 = Licensing.Geometry.IntersectSegmentLine(OriginLocation, DestinationLocation, IntersectionAngle, Margin,
                                       Padding, Depth, Weight);
            if ((!float.IsNaN(P3.X)) && (!float.IsNaN(P3.Y)))
            {
                if ((IntersectionList.Count == 0) ||
                    ((P1 != P3) && (P2 != P3))) IntersectionList.Add(P3);
            }
            PointF P4 = Licensing.Geometry.IntersectSegmentLine(OriginLocation, DestinationLocation, IntersectionAngle, Depth,
                                       Weight, Stroke, Tilt);
            if ((!float.IsNaN(P4.X)) && (!float.IsNaN(P4.Y)))
            {
                if ((IntersectionList.Count == 0) || ((P1 != P4) && (P2 != P4) && (P3 != P4)))
                    IntersectionList.Add(P4);
            }

            List<GraphicsPath> Results = new List<GraphicsPath>();

            // A line that misses the shape produces an empty list.
            if (IntersectionList.Count == 0) return Results;

            // An odd count, such as a line that touches only one corner, is padded by repeating
            // the last point. This way the loop below always has a pair, and the lone point yields
            // a zero-length segment.
            if ((IntersectionList.Count % 2) > 0) IntersectionList.Add(IntersectionList[IntersectionList.Count - 1]);
            // Sorting puts the points in order so that each consecutive pair brackets one inside
            // stretch of the line.
            IntersectionList.Sort(global::Geometry.GeometryMath.ComparePoints);


            // Points are taken in pairs. Two crossings give one path, and four give two.
            for (int i = 0; i < IntersectionList.Count; i = i + 2)
            {
                GraphicsPath testPath = new GraphicsPath();
                // Both ends are projected onto the line's axis, so the path is expressed in the
                // line's coordinates rather than in world coordinates.
                PointF P1R = Licensing.Geometry.ProjectPointOnAxis(IntersectionList[i].X, IntersectionList[i].Y, 0d, OriginLocation, DestinationLocation, IntersectionAngle);
                PointF P2R = Licensing.Geometry.ProjectPointOnAxis(IntersectionList[i + 1].X, IntersectionList[i + 1].Y, 0d, OriginLocation, DestinationLocation, IntersectionAngle);
                testPath.AddLine(P1R.X, P1R.Y, P2R.X, P2R.Y);
                Results.Add(testPath);
            }

            return Results;
        }

        /// <summary>
        /// Builds a property listing with three parallel sections, Properties, Labels and Units,
        /// all using the same seven keys.
        /// </summary>
        public Persistence2.PropertyStore GetProperties()
        {
            Persistence2.PropertyStore Output = new Persistence2.PropertyStore();
            string sLevel1 = "Properties";
            // The Depth key holds Scale, the depth along Orientation, and not the Depth corner
            // coordinate.
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Depth", Scale);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "FrontEdge", FrontEdge);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "BackEdge", BackEdge);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Orientation", Orientation.Degrees);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "X", PositionX);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Y", PositionY);
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Label", Label);

            // The Labels section gives a display name for each key in Properties.
            sLevel1 = "Labels";
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Depth", "Depth");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "FrontEdge", "FrontEdge");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "BackEdge", "BackEdge");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Orientation", "Orientation");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "X", "X");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Y", "Y");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Label", "Label");

            // Units follow the same keys. Lengths are in metres, Orientation is in degrees, and
            // Label has no unit.
            sLevel1 = "Units";
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Depth", "m");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "FrontEdge", "m");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "BackEdge", "m");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Orientation", "degree");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "X", "m");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Y", "m");
            Persistence2.SettingsExtensions.Write(Output, sLevel1, "Label", "");
            return Output;
        }

        /// <summary>
        /// Builds the shape from a drag between P1 and P2 with Orientation reset to 0. The
        /// horizontal span becomes Scale, and the vertical span becomes the edge at the far end of
        /// the drag. The other edge is set to one third of it. Each snap is done with one corner
        /// pinned, so snapping does not move the point the user is holding.
        /// </summary>
        public override void ApplyDrag(PointF P1, PointF P2, PointConstraint SpatialResolution, bool AdjustDirection)
        {
            Orientation = new global::Geometry.Angle2(0);
            Scale = Math.Abs(P2.X - P1.X);

            // A1 is the vertical span of the drag. Dragging rightwards makes it BackEdge, and
            // dragging leftwards makes it FrontEdge.
            double A1 = Math.Abs(P2.Y - P1.Y);
            // The edge that is not drawn is kept at one third of the drawn edge.
            double ScaleFactor = 3;

            //Set the Width Dimensions
            if (P2.X > P1.X) { Width = P1.X; BackEdge = A1; }
            else { Width2 = P1.X; FrontEdge = A1; }
            // Centers the front edge vertically between the two drag points. At orientation 0 the
            // Height setter moves PositionY, and Height equals the front-edge center.
            Height = (P1.Y + P2.Y) / 2;
            // The destination corner is recorded before the depth snap, so it can be put back once
            // Scale has changed.
            PointF DestinationPoint = GetDestinationCorner(P1, P2);
            if (P2.X > P1.X)
            {
                // The snap is measured against the side at the drag's far end, BackSide for a
                // rightward drag and FrontSide for a leftward one, and its offset is added to
                // Scale.
                Scale = Scale + PointConstraint.Evaluate(SpatialResolution, new Persistence2.Segment[] { BackSide },
                                        Alignment2.Left);
            }
            else { Scale = Scale + PointConstraint.Evaluate(SpatialResolution, new Persistence2.Segment[] { FrontSide }, Alignment2.Left); }

            // Pins the recorded destination corner again, because changing Scale moved the shape's
            // corners.
            SetDestinationCorner(P1, P2, DestinationPoint);
            // The source corner is chosen by drag quadrant in the same way that SetSourceCorner
            // picks it, so the pair stay consistent.
            PointF SourcePoint = GetSourceCorner(P1, P2);
            //Update the Depth Dimensions
            if ((P2.Y > P1.Y) && (P2.X > P1.X))
            {
                // For example, dragging from (0, 0) to (30, 12) gives Scale 30 and BackEdge 12, so
                // FrontEdge becomes 4.
                FrontEdge = BackEdge / ScaleFactor;
                Length = Length + PointConstraint.EvaluateFlagged(SpatialResolution, new Persistence2.Segment[] { new Persistence2.Segment(FrontRightPoint, BackRightPoint) },
                                        false,
                                        Alignment2.Left);
                // The snap added to Length changes both edges equally, so the one-third ratio is
                // set again afterwards.
                FrontEdge = BackEdge / ScaleFactor;
            }
            else if ((P2.Y > P1.Y) && (P2.X <= P1.X))
            {
                BackEdge = FrontEdge / ScaleFactor;
                Length = Length + PointConstraint.EvaluateFlagged(SpatialResolution, new Persistence2.Segment[] { new Persistence2.Segment(FrontLeftPoint, BackLeftPoint) },
                                        false,
                                        Alignment2.Left);
                BackEdge = FrontEdge / ScaleFactor;
            }
            else if (P2.X > P1.X)
            {
                FrontEdge = BackEdge / ScaleFactor;
                Length = Length + PointConstraint.EvaluateFlagged(SpatialResolution, new Persistence2.Segment[] { new Persistence2.Segment(BackRightPoint, FrontRightPoint) },
                                        false,
                                        Alignment2.Left);
                FrontEdge = BackEdge / ScaleFactor;
            }
            else
            {
                BackEdge = FrontEdge / ScaleFactor;
                Length = Length + PointConstraint.EvaluateFlagged(SpatialResolution, new Persistence2.Segment[] { new Persistence2.Segment(BackLeftPoint, FrontLeftPoint) },
                                        false,
                                        Alignment2.Left);
                BackEdge = FrontEdge / ScaleFactor;
            }

            // Pins the source corner back after the edge changes.
            SetSourceCorner(P1, P2, SourcePoint);
            // The optional step makes the depth match the wider edge. When Scale exceeds both
            // edges, the wider edge is raised to Scale and the narrower one is set to a third of
            // it. In the (0, 0) to (30, 12) example, that gives BackEdge 30 and FrontEdge 10.
            // Otherwise Scale grows to the wider edge.
            if (AdjustDirection == true)
            {
                double Per1 = BackEdge;
                double Per2 = FrontEdge;

                if ((Scale > Per2) && (Scale > Per1))
                {
                    PointF NewSourcePoint = GetSourceCorner(P1, P2);
                    if (Per1 > Per2)
                    {
                        BackEdge = Scale;
                        FrontEdge = BackEdge / ScaleFactor;
                    }
                    else
                    {
                        FrontEdge = Scale;
                        BackEdge = FrontEdge / ScaleFactor;
                    }


                    SetSourceCorner(P1, P2, NewSourcePoint);
                }
                else
                {
                    // In the else branch the destination corner is pinned, because only Scale
                    // changes there.
                    PointF NewDestinationPoint = GetDestinationCorner(P1, P2);
                    Scale = Math.Max(Per1, Per2);
                    SetDestinationCorner(P1, P2, NewDestinationPoint);
                }
            }
        }

        /// <summary>
        /// Writes the base state first and then the three size values. Depth holds Scale here as
        /// well.
        /// </summary>
        public override void WriteState(Persistence2.IValueStore Output, string sSection)
        {
            base.WriteState(Output, sSection);
            Persistence2.SettingsExtensions.Write(Output, sSection, "Depth", Scale);
            Persistence2.SettingsExtensions.Write(Output, sSection, "FrontEdge", FrontEdge);
            Persistence2.SettingsExtensions.Write(Output, sSection, "BackEdge", BackEdge);
        }

        /// <summary>
        /// Each value uses the current one as its default when the key is missing. Because Scale is
        /// read first, its clamp applies before the edges are read, and each of the three setters
        /// clamps what it reads.
        /// </summary>
        protected override void ReadProfile(Persistence2.IValueStore Input, string sSection)
        {
            Scale = Input.GetValue(sSection + ".Depth", Scale);
            FrontEdge = Input.GetValue(sSection + ".FrontEdge", FrontEdge);
            BackEdge = Input.GetValue(sSection + ".BackEdge", BackEdge);
        }
        /// <summary>
        /// The corner of the slice at Area.StartDistance that corresponds to Angle2. It is the axis
        /// point GetAreaMargin, moved sideways by half the interpolated edge width.
        /// </summary>
        public override double GetAreaScale(IShapeModel Area)
        {
            return
                GetAreaMargin(Area) + Orientation.Sine * GetFrontLeftEdgeAt(Area) / 2;
        }
        /// <summary>
        /// The Y of that same corner, using GetAreaPadding and -Cosine, as Opacity does.
        /// </summary>
        public override double GetAreaWidth(IShapeModel Area)
        {
            return
                GetAreaPadding(Area) - Orientation.Cosine * GetFrontLeftEdgeAt(Area) / 2;
        }

        /// <summary>
        /// The opposite corner at StartDistance, mirroring Margin.
        /// </summary>
        public override double GetAreaHeight(IShapeModel Area)
        {
            return
                GetAreaMargin(Area) - Orientation.Sine * GetFrontLeftEdgeAt(Area) / 2;
        }
        public override double GetAreaRotation(IShapeModel Area)
        {
            return
                GetAreaPadding(Area) + Orientation.Cosine * GetFrontLeftEdgeAt(Area) / 2;
        }
        /// <summary>
        /// The corner at Area.EndDistance that corresponds to Stroke. The width at that depth comes
        /// from GetFrontRightEdgeAt.
        /// </summary>
        public override double GetAreaOffsetX(IShapeModel Area)
        {
            return GetAreaStroke(Area) + Orientation.Sine * GetFrontRightEdgeAt(Area) / 2;
        }
        public override double GetAreaOffsetY(IShapeModel Area)
        {
            return GetAreaTilt(Area) - Orientation.Cosine * GetFrontRightEdgeAt(Area) / 2;
        }
        public override double GetAreaWeight(IShapeModel Area)
        {
            return GetAreaStroke(Area) - Orientation.Sine * GetFrontRightEdgeAt(Area) / 2;
        }
        /// <summary>
        /// The Y of the opposite corner at EndDistance, mirroring Weight.
        /// </summary>
        public override double GetAreaDepth(IShapeModel Area)
        {
            return GetAreaTilt(Area) + Orientation.Cosine * GetFrontRightEdgeAt(Area) / 2;
        }
        /// <summary>
        /// The point on the depth axis that is StartDistance from the front-edge center. It equals
        /// Width + Cosine * StartDistance, so a StartDistance of 0 gives Width.
        /// </summary>
        public override double GetAreaMargin(IShapeModel Area)
        {
            return PositionX - Orientation.Cosine * (Scale / 2 - Area.StartDistance);
        }
        public override double GetAreaPadding(IShapeModel Area)
        {
            return PositionY - Orientation.Sine * (Scale / 2 - Area.StartDistance);
        }
        /// <summary>
        /// The same as GetAreaMargin, but at EndDistance. An EndDistance equal to Scale gives
        /// Width2.
        /// </summary>
        public override double GetAreaStroke(IShapeModel Area)
        {
            return PositionX - Orientation.Cosine * (Scale / 2 - Area.EndDistance);
        }
        public override double GetAreaTilt(IShapeModel Area)
        {
            return PositionY - Orientation.Sine * (Scale / 2 - Area.EndDistance);
        }                             
        /// <summary>
        /// Builds four corners in the shape's local frame, where X is the distance along the depth
        /// axis, Y is the sideways offset of plus or minus half the interpolated width, and Z is
        /// the area's start or end height. The order is start+, start-, end+, end-.
        /// </summary>
        public override ICollection<Paths.CurveSegment> BuildRenderItems(IShapeModel Area)
        {
            List<EventRunner.Point3D>
                Corners = new List<EventRunner.Point3D>();
            Corners.Add(new EventRunner.Point3D(Area.StartDistance, (InterpolateWidth(Area.StartDistance) / 2),
                                        Area.StartHeight));
            Corners.Add(new EventRunner.Point3D(Area.StartDistance, -(InterpolateWidth(Area.StartDistance) / 2),
                                        Area.StartHeight));
            Corners.Add(new EventRunner.Point3D(Area.EndDistance,
                                        (InterpolateWidth(Area.EndDistance) / 2),
                                        Area.EndHeight));
            Corners.Add(new EventRunner.Point3D(Area.EndDistance, -(InterpolateWidth(Area.EndDistance) / 2),
                                        Area.EndHeight));
            // The quad is returned as two three-point groups: Skip(1).Take(3) gives start-, end+
            // and end-, and Take(3) gives start+, start- and end+. The two groups share the
            // diagonal from start- to end+.
            return new List<Paths.CurveSegment>
                                                {new Paths.CurveSegment(
                                                     Corners.Skip(1).Take(
                                                         3)),
                                                 new Paths.CurveSegment(
                                                     Corners.Take(3))};
        }

        /// <summary>
        /// Update the controls
        /// </summary>
        protected override void SyncDragHandle()
        {
            base.SyncDragHandle();
            //Control it with the center handle.
            Anchor.X = BaseX;
            Anchor.Y = BaseY;
            // LeftHandle sits at the front-edge center and RightHandle at the back-edge center.
            // Both snap along Orientation, the direction in which they change Scale.
            LeftHandle.X = Width;
            LeftHandle.Y = Height;
            LeftHandle.angleSnap = true;
            LeftHandle.Rotation.Degrees = Orientation.Degrees;

            RightHandle.X = Width2;
            RightHandle.Y = Height2;
            RightHandle.angleSnap = true;
            RightHandle.Rotation.Degrees = Orientation.Degrees;

            // These positions are the same midpoints that CenterX and CenterY compute. The mid
            // handles and corner handles snap at plus or minus 90 degrees to Orientation, the
            // direction in which their edges widen.
            FrontMidHandle.X = (Angle2 + Stroke) / 2;
            FrontMidHandle.Y = (Opacity + Tilt) / 2;
            FrontMidHandle.angleSnap = true;
            FrontMidHandle.Rotation.Degrees = Orientation.Degrees - 90;

            BackMidHandle.X = (Margin + Depth) / 2;
            BackMidHandle.Y = (Padding + Weight) / 2;
            BackMidHandle.angleSnap = true;
            BackMidHandle.Rotation.Degrees = Orientation.Degrees + 90;

            FrontLeftHandle.X = Angle2;
            FrontLeftHandle.Y = Opacity;
            FrontLeftHandle.angleSnap = true;
            FrontLeftHandle.Rotation.Degrees = Orientation.Degrees - 90;

            BackLeftHandle.X = Margin;
            BackLeftHandle.Y = Padding;
            BackLeftHandle.angleSnap = true;
            BackLeftHandle.Rotation.Degrees = Orientation.Degrees + 90;

            FrontRightHandle.X = Stroke;
            FrontRightHandle.Y = Tilt;
            FrontRightHandle.angleSnap = true;
            FrontRightHandle.Rotation.Degrees = Orientation.Degrees - 90;

            BackRightHandle.X = Depth;
            BackRightHandle.Y = Weight;
            BackRightHandle.angleSnap = true;
            BackRightHandle.Rotation.Degrees = Orientation.Degrees + 90;

            // The angle handle is anchored at the shape's center.
            AngleHandle.AnchorX = BaseX;
            AngleHandle.AnchorY = BaseY;
            // The direction is left alone while an angle drag is under way, because DragAngle
            // controls it then.
            if (OrientationVector.IsEmpty)
            {
                AngleHandle.Direction = new global::Geometry.Angle2(Orientation.Degrees + global::Geometry.Angle2.StraightAngle.Degrees);
            }

            // The handle distance is fixed at 15 on every sync.
            AngleHandle.Distance = 15;
        }

        /// <summary>
        /// Every handle move passes through here. The first move of a drag captures the starting
        /// size and position, and the move is then sent to the matching Drag method. Moves from
        /// base-class handles go to the base handler.
        /// </summary>
        protected override void HandleDragMove(object sender, double X, double Y, bool Constrain, PointConstraint LocalResolution, BRASATRA.Focus.Model.ProjectChangedStage ProcessStep)
        {
            // The final move, with FinishedDragging, reports None as its extra change type, and
            // every earlier move reports ChangeInProgress.
            BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange = ProcessStep ==
                                                       BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging ?
                                                       BRASATRA.Focus.Model.AudienceZoneChangedTypes.None
                                                           :
                                                               BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress;

            // Values are captured only while still NaN, so they keep the size from before the drag
            // across every later move, until ApplyResize clears them.
            if (Double.IsNaN(SavedDepth)) SavedDepth = Thickness;
            if (Double.IsNaN(SavedBackEdgeValue)) SavedBackEdgeValue = BackEdge;
            if (Double.IsNaN(SavedFrontEdgeValue)) SavedFrontEdgeValue = FrontEdge;

            // BaseX and BaseY are stored in SavedOrientationValue and SavedOriginYValue as the
            // start of the drag for DragAnchor's constrained moves.
            if (Double.IsNaN(SavedOrientationValue)) SavedOrientationValue = BaseX;
            if (Double.IsNaN(SavedOriginYValue)) SavedOriginYValue = BaseY;

            // Outside an angle drag, the angle handle is reset to its resting direction opposite
            // Orientation.
            if (OrientationVector.IsEmpty)
            {
                AngleHandle.Direction = new global::Geometry.Angle2(Orientation.Degrees + 180);
            }

            // Layer is filled in only when it is still null.
            if (Layer == null)
            {
                Layer = Geometry.Transform(this);
            }

            // Handles are matched by reference, so a handle that is not one of these falls through
            // to the base handler.
            if (sender == Anchor)
            {
                DragAnchor(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == LeftHandle)
            {
                DragLeft(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == RightHandle)
            {
                DragRight(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == FrontMidHandle)
            {
                DragFrontMid(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == BackMidHandle)
            {
                DragBackMid(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == FrontRightHandle)
            {
                DragFrontRight(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == BackRightHandle)
            {
                DragBackRight(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == FrontLeftHandle)
            {
                DragFrontLeft(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender == BackLeftHandle)
            {
                DragBackLeft(X, Y, Constrain, LocalResolution, ProcessStep, ProjectChange);
            }
            else if (sender.Equals(AngleHandle))
            {
                // Angle drags do not use snapping or Constrain, so only the position and stage are
                // passed.
                DragAngle(X, Y, ProcessStep, ProjectChange);
            }
            else
            {
                // Base-class handles, including RotationHandle, are handled by the base
                // implementation.
                base.HandleDragMove(sender, X, Y, Constrain, LocalResolution, ProcessStep);

                if (sender == RotationHandle) 
                {
                    // After a base rotation, the angle handle is realigned to the new Orientation
                    // and a change is reported with the ClickOnly stage.
                    AngleHandle.Direction.Degrees = Orientation.Degrees + 180;
                    NotifyChanged(AngleHandle.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | ProjectChange, BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
                }
            }
        }

        /// <summary>
        /// Snaps the angle handle to one of the two ends of the depth axis, whichever is nearer the
        /// pointer. When the drag finishes, the shape is turned so that the handle returns to its
        /// resting side.
        /// </summary>
        private void DragAngle(double X, double Y, BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {
            if (OrientationVector.IsEmpty)
            {
                //If this is the first movement of the rotation handle then  we should use the 
                //initial value of the rotation handle for the dragging reference.
                OrientationVector = AngleHandle.Direction.Copy();
            }

            // Pointer offset from the shape's center.
            double ODX1 = X - BaseX;
            global::Geometry.Angle2 AngleFromCenter = new global::Geometry.Angle2(Y - BaseY, ODX1);

            //The angle that is between this element's rotation and the angle to the current point.  This is the 
            //angle through which the AEA can be rotated so it points directly at the current point.
            AngleFromCenter.Subtract(Orientation);
            // Rounds the relative angle to the nearest multiple of 180. For example, 170 degrees
            // gives 180 and 80 degrees gives 0. Math.Round rounds ties to even, so exactly 90
            // gives 0 and 270 gives 360.
            double LocationOnWhichToStickScale = Math.Round(AngleFromCenter.Degrees/180)*180;
            // The direction before this move is kept so that a change notice is sent only when the
            // snap actually moved the handle.
            global::Geometry.Angle2 OriginalRhrot = AngleHandle.Direction.Copy();
            //We don't use a snap to controller, we use a snap to stick.
            AngleHandle.Direction.Degrees = Orientation.Degrees + LocationOnWhichToStickScale;
            // Only the final move changes the shape. Earlier moves only move the handle.
            if (ProcessStep == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging)
            {
                //Rotation should be relative to this element's total rotation.
                PointF TempPosition = ReceptorPosition;
                // A handle more than 45 degrees away from its resting position opposite the
                // rotation has moved to the other end. In that case the front and back edges swap,
                // and a RightTrapezoid also toggles RightAngleLeft, so the outline keeps its place
                // after the half-turn.
                if (Math.Abs((((Orientation.Degrees - AngleHandle.Direction.Degrees + 180)%360))) > 45)                
                {
                    if (this is RightTrapezoid)
                    {
                        ((RightTrapezoid)this).RightAngleLeft = !((RightTrapezoid)this).RightAngleLeft;
                    }
                    //Swap the dimensions
                    double A1 = FrontEdge;
                    FrontEdge = BackEdge;
                    BackEdge = A1;
                }
               
                // The shape takes the direction opposite the handle, which puts the handle back at
                // its resting Orientation + 180.
                Orientation = new global::Geometry.Angle2(AngleHandle.Direction.Degrees - 180);
                // ReceptorPosition is read before and written after the orientation change, so
                // that point stays where it was while the shape turns.
                ReceptorPosition = TempPosition;
                // Compares with the direction captured at the start of the drag, so a drag that
                // ends where it began sends no notice.
                if (Math.Abs(OrientationVector.Degrees - AngleHandle.Direction.Degrees) > 0.001)
                {
                    NotifyChanged(AngleHandle.ResolveTag(), 
                        BRASATRA.Focus.Model.AudienceZoneChangedTypes.All,
                        ProcessStep);
                }
            }
            else
            {
                // Mid-drag notices use the ClickOnly stage and are sent only when this move
                // changed the snapped direction.
                if (Math.Abs(OriginalRhrot.Degrees - AngleHandle.Direction.Degrees) > 0.001)
                {
                    NotifyChanged(this.AngleHandle.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.All | ProjectChange,
                         BRASATRA.Focus.Model.ProjectChangedStage.ClickOnly);
                }
            }
        }

        /// <summary>
        /// Resizes FrontEdge by measuring the pointer from the Angle2/Opacity corner, which is one
        /// end of the front edge. The other end of the front edge is the Margin/Padding corner that
        /// this handle sits on.
        /// </summary>
        private void DragBackLeft(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            // The offset is measured from the end of the front edge that this handle does not sit
            // on.
            double DY = (double)ODX2 - Opacity;
            double DX = (double)ODX1 - Angle2;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            // Turning the offset by Orientation and a right angle lines its cosine up with the
            // front edge's direction.
            ABS.Subtract(global::Geometry.Angle2.RightAngle);

            // The distance times the cosine is the pointer's projection along the front edge.
            // Subtracting FrontEdge gives how far past the handle's current end the pointer lies.
            double AdjustmentInAngularSize = ((Math.Sqrt((DX * DX) + (DY * DY)) * ABS.Cosine) - FrontEdge);
            // The edge stays centered on (Width, Height), so both ends move by the adjustment and
            // the width grows by twice that amount. With FrontEdge 10 and a projection of 13, the
            // adjustment is 3, FrontEdge becomes 16, and the dragged end moves out by 3 to the
            // pointer.
            FrontEdge = FrontEdge + 2 * AdjustmentInAngularSize;

            // The snap offset is doubled for the same reason as the adjustment.
            FrontEdge = FrontEdge + 2 * PointConstraint.EvaluateFlagged(LocalResolution, new Persistence2.Segment[] { new Persistence2.Segment(FrontLeftPoint, BackLeftPoint) },
                                        false,
                                        Alignment2.Left);
            // With Constrain set, the side angle is rounded to a multiple of the fixed step, and
            // FrontEdge is recomputed from it, with BackEdge and Scale kept as they are.
            if (Constrain) SetFrontEdgeFromAngle(System.Math.Round(Axis.Radians / 0.17453292519943295) * 0.17453292519943295);

            NotifyChanged(this.BackLeftHandle.ResolveTag(), 
                BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange, ProcessStep);
        }

        /// <summary>
        /// The mirror of DragBackLeft for the Angle2/Opacity corner. The offset is measured from
        /// Margin/Padding, and the right angle is added rather than subtracted, because the edge
        /// runs the other way from this end.
        /// </summary>
        private void DragFrontLeft(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            double DY = (double)ODX2 - Padding;
            double DX = (double)ODX1 - Margin;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            ABS.Add(global::Geometry.Angle2.RightAngle);

            // As in DragBackLeft, this is the projection past the current end. The next line
            // doubles it because the edge stays centered.
            double AdjustmentInAngularSize = ((Math.Sqrt((DX * DX) + (DY * DY)) * ABS.Cosine) -
                                              FrontEdge);
            FrontEdge = FrontEdge + 2 * AdjustmentInAngularSize;

            FrontEdge = FrontEdge + 2 * PointConstraint.EvaluateFlagged(LocalResolution, new Persistence2.Segment[] { new Persistence2.Segment(BackLeftPoint, FrontLeftPoint) },
                                        false,
                                        Alignment2.Left);
            if (Constrain)
                SetFrontEdgeFromAngle(System.Math.Round(Axis.Radians / 0.17453292519943295) * 0.17453292519943295);

            NotifyChanged(this.FrontLeftHandle.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange, ProcessStep);
        }

        /// <summary>
        /// Resizes BackEdge from the Depth/Weight handle, measuring from the Stroke/Tilt end of the
        /// back edge. The steps and their doubling match DragBackLeft.
        /// </summary>
        private void DragBackRight(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            double DY = (double)ODX2 - Tilt;
            double DX = (double)ODX1 - Stroke;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            ABS.Subtract(global::Geometry.Angle2.RightAngle);

            double AdjustmentInAngularSize = ((Math.Sqrt((DX * DX) + (DY * DY)) * ABS.Cosine) -
                                              BackEdge);
            BackEdge = BackEdge + 2 * AdjustmentInAngularSize;

            BackEdge = BackEdge + 2 * PointConstraint.EvaluateFlagged(LocalResolution,
                                        new Persistence2.Segment[] { new Persistence2.Segment(FrontRightPoint, BackRightPoint) },
                                        false,
                                        Alignment2.Left);
            // With Constrain set, the rounded side angle is applied with SetBackEdgeFromAngle,
            // which keeps FrontEdge and changes BackEdge.
            if (Constrain) SetBackEdgeFromAngle(System.Math.Round(Axis.Radians / 0.17453292519943295) * 0.17453292519943295);

            NotifyChanged(this.BackRightHandle.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange, ProcessStep);
        }

        /// <summary>
        /// Resizes BackEdge from the Stroke/Tilt handle, measuring from the Depth/Weight end, with
        /// the same turn as DragFrontLeft.
        /// </summary>
        private void DragFrontRight(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            double DY = (double)ODX2 - Weight;
            double DX = (double)ODX1 - Depth;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            ABS.Add(global::Geometry.Angle2.RightAngle);

            double AdjustmentInAngularSize = ((Math.Sqrt((DX * DX) + (DY * DY)) * ABS.Cosine) -
                                              BackEdge);
            BackEdge = BackEdge + 2 * AdjustmentInAngularSize;

            BackEdge = BackEdge + 2 * PointConstraint.EvaluateFlagged(LocalResolution,
                                        new Persistence2.Segment[] { new Persistence2.Segment(BackRightPoint, FrontRightPoint) },
                                        false,
                                        Alignment2.Left);
            if (Constrain) SetBackEdgeFromAngle(System.Math.Round(Axis.Radians / 0.17453292519943295) * 0.17453292519943295);

            NotifyChanged(this.FrontRightHandle.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange, ProcessStep);
        }

        /// <summary>
        /// Sets the mean edge width (Length) from the pointer's distance to the CenterPoint
        /// midpoint, which is pinned for the whole move.
        /// </summary>
        private void DragBackMid(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {
            // The midpoint is saved so that it can be restored after each change that would move
            // it.
            System.Drawing.PointF FPT = CenterPoint;

            // The offset is measured from the midpoint that stays put, and turned so that its
            // cosine measures distance along the edges.
            double DY = (double)ODX2 - CenterY;
            double DX = (double)ODX1 - CenterX;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            ABS.Subtract(global::Geometry.Angle2.RightAngle);

            // Make sure we don't go off completely.  Angular extent will only work up to 180.
            if ((ABS.Degrees > -90) && (ABS.Degrees < 90))
            {
                double distance = Math.Sqrt((DX * DX) + (DY * DY));
                // The projected distance becomes the new mean width. The Length setter spreads the
                // change equally over both edges.
                Length = (distance * ABS.Cosine);

                // Restores the midpoint, since changing the edges moved it.
                CenterPoint = FPT;
                Length = Length +
                       PointConstraint.EvaluateFlagged(LocalResolution, new Persistence2.Segment[] { new Persistence2.Segment(FrontLeftPoint, BackLeftPoint),
                                 new Persistence2.Segment(FrontRightPoint, BackRightPoint) }, false,
                                 Alignment2.Left);
                //Adjust the depth as well if necessary
                if (Constrain)
                {
                    // With Constrain set, the depth keeps its starting ratio to the mean width.
                    // For example, a saved depth of 10 with saved edges 4 and 8 (mean 6) and a new
                    // Length of 9 gives Scale 15.
                    Scale = SavedDepth * 2 * Length / (SavedBackEdgeValue + SavedFrontEdgeValue);
                }
                else
                {
                    // Without Constrain, the depth goes back to its value from the start of the
                    // drag, which undoes any depth change from an earlier constrained move in the
                    // same drag.
                    Scale = SavedDepth;
                }
                // The Scale change moves the midpoint again, so it is pinned once more.
                CenterPoint = FPT;
            }
            NotifyChanged(this.BackMidHandle.ResolveTag(),
                BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange,
                ProcessStep);
        }

        /// <summary>
        /// The mirror of DragBackMid. BackCenterPoint is pinned, and the direction is turned the
        /// opposite way.
        /// </summary>
        private void DragFrontMid(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {
            System.Drawing.PointF FPT = BackCenterPoint;

            double DY = (double)ODX2 - BackCenterY;
            double DX = (double)ODX1 - BackCenterX;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            ABS.Add(global::Geometry.Angle2.RightAngle);

            // Make sure we don't go off completely.  Angular extent will only work up to 180.
            if ((ABS.Degrees > -90) && (ABS.Degrees < 90))
            {
                double distance = Math.Sqrt((DX * DX) + (DY * DY));
                Length = (distance * ABS.Cosine);

                // As in DragBackMid, the midpoint is restored after each size change.
                BackCenterPoint = FPT;
                Length = Length +
                       PointConstraint.EvaluateFlagged(LocalResolution, new Persistence2.Segment[] { new Persistence2.Segment(BackLeftPoint, FrontLeftPoint),
                                 new Persistence2.Segment(BackRightPoint, FrontRightPoint) }, false,
                                 Alignment2.Left);
                //Adjust the depth as well if necessary
                if (Constrain)
                {
                    // Uses the same proportional depth rule as DragBackMid, based on the values
                    // saved at the start of the drag.
                    Scale = SavedDepth * 2 * Length / (SavedBackEdgeValue + SavedFrontEdgeValue);
                }
                else
                {
                    Scale = SavedDepth;
                }
                BackCenterPoint = FPT;
            }
            NotifyChanged(this.FrontMidHandle.ResolveTag(),
                BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange,
                ProcessStep);
        }

        /// <summary>
        /// Sets the depth from the pointer's distance, along Orientation, to the front-edge center,
        /// while keeping OffsetPoint fixed.
        /// </summary>
        private void DragRight(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            // OffsetPoint is saved here and restored after each Scale change.
            System.Drawing.PointF FPT = OffsetPoint;

            double DY = (double)ODX2 - Height;
            double DX = (double)ODX1 - Width;
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(DY, DX);
            ABS.Subtract(Orientation);
            double distance = Math.Sqrt((DX * DX) + (DY * DY));
            // The cosine keeps only the part of the offset along Orientation. Sideways movement of
            // the pointer does not change the depth.
            Scale = (distance * ABS.Cosine);

            OffsetPoint = FPT;
            // The snap is measured against BackSide and added to the depth.
            Scale = Scale + PointConstraint.Evaluate(LocalResolution, new Persistence2.Segment[] { BackSide },
                                    Alignment2.Left);
            //Adjust the angular size if necessary
            if (Constrain)
            {
                // With Constrain set, both edges scale with the depth. For example, saved edges 4
                // and 8 with a saved depth of 10 and a new Scale of 15 give 6 and 12. Without
                // Constrain, they return to their starting widths.
                BackEdge = SavedBackEdgeValue * Thickness / SavedDepth;
                FrontEdge = SavedFrontEdgeValue * Thickness / SavedDepth;
            }
            else
            {
                BackEdge = SavedBackEdgeValue;
                FrontEdge = SavedFrontEdgeValue;
            }
            // Changing the edges can move OffsetPoint, so it is pinned again before the notice.
            OffsetPoint = FPT;
            NotifyChanged(this.RightHandle.ResolveTag(), 
                BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange,
                 ProcessStep);
        }

        /// <summary>
        /// The mirror of DragRight. It measures from the back-edge center, keeps Extent fixed, and
        /// snaps against FrontSide.
        /// </summary>
        private void DragLeft(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {

            System.Drawing.PointF FPT = Extent;

            double DY = (double)ODX2 - Height2;
            double DX = (double)ODX1 - Width2;
            // The offset is negated because the pointer lies behind the back-edge center, against
            // Orientation. The negation keeps the projected depth positive.
            global::Geometry.Angle2 ABS = new global::Geometry.Angle2(-DY, -DX);
            ABS.Subtract(Orientation);
            double distance = Math.Sqrt((DX * DX) + (DY * DY));
            Scale = (distance * ABS.Cosine);

            Extent = FPT;
            Scale = Scale + PointConstraint.Evaluate(LocalResolution, new Persistence2.Segment[] { FrontSide },
                                    Alignment2.Left);                          
            //Adjust the angular size if necessary
            if (Constrain)
            {
                // Scales the edges with the depth in the same way as DragRight, using the values
                // saved at the start of the drag.
                BackEdge = SavedBackEdgeValue * Thickness / SavedDepth;
                FrontEdge = SavedFrontEdgeValue * Thickness / SavedDepth;
            }
            else
            {
                BackEdge = SavedBackEdgeValue;
                FrontEdge = SavedFrontEdgeValue;
            }
            Extent = FPT;

            NotifyChanged(this.LeftHandle.ResolveTag(), 
                BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | ProjectChange,
                 ProcessStep);
        }

        /// <summary>
        /// Moves the whole shape to the pointer and snaps it. With Constrain set, the move from the
        /// drag's start point is limited either to a single axis or to equal X and Y movement.
        /// </summary>
        private void DragAnchor(double ODX1, double ODX2, bool Constrain,
                                   PointConstraint LocalResolution,
                                   BRASATRA.Focus.Model.ProjectChangedStage ProcessStep, BRASATRA.Focus.Model.AudienceZoneChangedTypes ProjectChange)
        {
            // Assigning BaseX and BaseY translates the shape, and the size stays the same.
            BaseX = ODX1;
            BaseY = ODX2;

            // Snapping adjusts ReceptorPosition using the shape's corners and sides.
            ReceptorPosition = PointConstraint.ApplySnap(ReceptorPosition, LocalResolution, Corners, Handles,
                             Alignment2.Left);
            if (Constrain)
            {
                // The angle of the move from the start point is divided by the fixed step and
                // rounded. An odd result selects equal X and Y movement, and an even one selects
                // movement along a single axis.
                if (((double)System.Math.Round((double)((double)System.Math.Atan2((double)(BaseY - this.SavedOriginYValue),
                                                                                 (double)(BaseX - this.SavedOrientationValue)) /
                                                      0.7853981633974483)) % 2) != 0)
                {
                    // In the equal-movement case, both offsets become the larger of the two, each
                    // keeping its own sign. An offset of (7, -9) becomes (9, -9).
                    PositionY = (this.SavedOriginYValue +
                             (((double)System.Math.Sign((double)(BaseY - this.SavedOriginYValue)) *
                              (double)System.Math.Max((double)System.Math.Abs((double)(BaseY - SavedOriginYValue)),
                                                      (double)System.Math.Abs((double)(BaseX - SavedOrientationValue))))));
                    PositionX = (this.SavedOrientationValue +
                             (((double)System.Math.Sign((double)(BaseX - this.SavedOrientationValue)) *
                              (double)System.Math.Max((double)System.Math.Abs((double)(BaseY - SavedOriginYValue)),
                                                      (double)System.Math.Abs((double)(BaseX - SavedOrientationValue))))));
                }
                else
                {
                    // In the single-axis case, the axis with the smaller movement is reset to the
                    // start. An offset of (10, 3) keeps X and puts Y back to its start value.
                    if ((double)System.Math.Abs((double)(BaseX - SavedOrientationValue)) > (double)System.Math.Abs((double)(BaseY - SavedOriginYValue)))
                        BaseY = this.SavedOriginYValue;
                    else
                        BaseX = this.SavedOrientationValue;
                }
            }

            NotifyChanged(this.Anchor.ResolveTag(), BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | ProjectChange, ProcessStep);
        }

        /// <summary>
        /// Runs the final move with the FinishedDragging stage while the saved values are still
        /// set. Only after that does it clear them, so the next drag captures fresh ones.
        /// </summary>
        protected override void ApplyResize(object sender, double X, double Y,
                                     bool Constrain, PointConstraint LocalResolution)
        {
            HandleDragMove(sender, X, Y, Constrain, LocalResolution,
                 BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
            SavedDepth = Double.NaN;
            SavedBackEdgeValue = Double.NaN;
            SavedFrontEdgeValue = Double.NaN;
            SavedOrientationValue = Double.NaN;
            SavedOriginYValue = Double.NaN;
            // Sets the direction reference back to empty, so the next angle drag takes a new
            // reference and SyncDragHandle resumes realigning the angle handle.
            OrientationVector = new global::Geometry.Angle2();
        }

        /// <summary>
        /// The edge width at Area.StartDistance, varying linearly from FrontEdge at 0 to BackEdge
        /// at Scale. With edges 4 and 12, Scale 20 and StartDistance 5, it gives 4 + 0.25 * 8 = 6.
        /// </summary>
        protected double GetFrontLeftEdgeAt(IShapeModel Area)
        {
            return
                FrontEdge +
                (Area.StartDistance / Scale) * (BackEdge - FrontEdge);
        }
        /// <summary>
        /// The same interpolation as GetFrontLeftEdgeAt, at Area.EndDistance. Distances beyond
        /// Scale continue past BackEdge without a limit.
        /// </summary>
        protected double GetFrontRightEdgeAt(IShapeModel Area)
        {
            return
                FrontEdge +
                (Area.EndDistance / Scale) *
                (BackEdge - FrontEdge);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Get all of the applied controls.
        /// </summary>
        /// <returns>The list of Applied AEA controls.</returns>
        internal override List<DraggableHandle> GetDragHandles()
        {
            // The base handles come first, followed by the ten handles of this class, and they are
            // listed in the same order every time.
            List<DraggableHandle> Controls = base.GetDragHandles();
            Controls.Add(Anchor); //Move Handle
            Controls.Add(LeftHandle);
            Controls.Add(RightHandle);
            Controls.Add(FrontMidHandle);
            Controls.Add(BackMidHandle);
            Controls.Add(FrontLeftHandle);
            Controls.Add(BackLeftHandle);
            Controls.Add(FrontRightHandle);
            Controls.Add(BackRightHandle);
            Controls.Add(AngleHandle);
            return Controls;
        }

        /// <summary>
        /// Get the destination corner of the trapezoid based on the movement of the source corner and
        /// the assumption that the trapezoid must remain in orthogonal to 0 or 90 degrees.
        /// </summary>
        /// <param name="StartPoint">The point where the destination drag command began.</param>
        /// <param name="EndPoint">The mouse position relative to the source.</param>
        /// <returns>If the X coordinate of the end point is greater than that of the start point, then the coordinate
        /// that satisfies the criteria is <see cref="OffsetPoint"/>, else it's <see cref="Extent"/></returns>
        PointF GetDestinationCorner(PointF StartPoint, PointF EndPoint)
        {
            // A rightward drag returns OffsetPoint, and any other drag returns Extent.
            // SetDestinationCorner uses the same test, so a point read here goes back to the same
            // place.
            return (EndPoint.X > StartPoint.X) ? OffsetPoint : Extent;
        }
        /// <summary>
        /// Get the position of the source coordinate that satisfies the 0 or 90 degree rule
        /// </summary>
        /// <param name="StartPoint">The point where the last move operation began.</param>
        /// <param name="EndPoint">The point where the last move operation ended.</param>
        /// <returns>The most appropriate source point.</returns>
        PointF GetSourceCorner(PointF StartPoint, PointF EndPoint)
        {

            // Chooses a corner by drag quadrant: down-right gives FrontRight, down-left gives
            // FrontLeft, up-right gives BackRight, and up-left gives BackLeft. A drag with no
            // horizontal movement counts as leftward.
            if ((EndPoint.Y > StartPoint.Y) && (EndPoint.X > StartPoint.X)) return FrontRightPoint;
            else if ((EndPoint.Y > StartPoint.Y) && (EndPoint.X <= StartPoint.X)) return FrontLeftPoint;
            else if (EndPoint.X > StartPoint.X) return BackRightPoint;
            else return BackLeftPoint;
        }

        /// <summary>
        /// Set the new value of the corner identified by StartPoint and EndPoint.
        /// </summary>
        /// <param name="StartPoint">The point where the destinatino move operation started</param>
        /// <param name="EndPoint">The point where the destinatino move operation ended.</param>
        /// <param name="NewValue">The new point at <b>StartPoint</b>.</param>
        void SetDestinationCorner(PointF StartPoint, PointF EndPoint, PointF NewValue)
        {
            // Writing through these point properties translates the shape until the chosen point
            // equals NewValue.
            if (EndPoint.X > StartPoint.X) OffsetPoint = NewValue;
            else Extent = NewValue;
        }
        /// <summary>
        /// Set the new value of the corner identified by StartPoint and EndPoint.
        /// </summary>
        /// <param name="StartPoint">The point where the source move operation started</param>
        /// <param name="EndPoint">The point where the source move operation ended.</param>
        /// <param name="NewValue">The new point at <b>StartPoint</b>.</param>
        void SetSourceCorner(PointF StartPoint, PointF EndPoint, PointF NewValue)
        {
            // The quadrant tests match GetSourceCorner exactly, so ApplyDrag pins the same corner
            // that it read.
            if ((EndPoint.Y > StartPoint.Y) && (EndPoint.X > StartPoint.X)) FrontRightPoint = NewValue;
            else if ((EndPoint.Y > StartPoint.Y) && (EndPoint.X <= StartPoint.X)) FrontLeftPoint = NewValue;
            else if (EndPoint.X > StartPoint.X) BackRightPoint = NewValue;
            else BackLeftPoint = NewValue;
        }

        /// <summary>
        /// Interpolate the distance between the Front and Back edges at a given distance along the Depth axis.
        /// </summary>
        /// <param name="Distance">The distance along the Depth axis.</param>
        /// <returns>The height of the trapezoid at that location.</returns>
        private double InterpolateWidth(double Distance)
        {
            // A linear blend of the two edges by depth. With edges 4 and 12, Scale 20 and a
            // Distance of 5, it gives (4 * 15 + 12 * 5) / 20 = 6. The result is the same as
            // GetFrontLeftEdgeAt, written in a different form.
            return
                ((FrontEdge * (Scale - Distance)) +
                 (BackEdge * Distance)) /
                Scale;
        }
        #endregion
    }
}
