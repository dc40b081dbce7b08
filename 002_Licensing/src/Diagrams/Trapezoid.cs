/*
 * Models a four-sided shape built from a pivot position, an orientation, a depth along its axis
 * and two parallel edge lengths, FrontEdge at one end and BackEdge at the other. From these it
 * derives corners, side midpoints, outline paths, line intersections and edit handles. Corner and
 * midpoint getters recompute from the stored pivot, Depth and edges on each read, while their
 * setters shift the position by a difference, so assigning a corner translates the shape instead
 * of reshaping it. Handle events enter OnChildChanged, which snapshots the starting size and pivot
 * once per drag and dispatches to one Drag method per handle; OnHandleDragged delivers the final
 * stage and then clears those snapshots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Persistence2;
using S4.Core;
using Geometry;
using BRASATRA.Focus.Model;

namespace Diagrams
{
    #region Class Trapezoid

    /// <summary>
    /// Represents the geometric property of a Trapezoid
    /// </summary>
    internal class Trapezoid : PositionedShape
    {
        #region Constructors

        /// <summary>
        /// Puts the five Initial snapshots at NaN, which is the value OnChildChanged checks before
        /// capturing, and gives StartDirection a new Direction; OnHandleDragged performs the same
        /// reset after a drag.
        /// </summary>
        public Trapezoid()
        {
            InitialDepth = double.NaN;
            InitialBackEdge = double.NaN;
            InitialFrontEdge = double.NaN;
            InitialPivotX = double.NaN;
            InitialPivotY = double.NaN;
            StartDirection = new Direction();
            wdbu();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the snapshots start empty before any
        /// geometry is set. Depth and the edges pass through their clamping setters: a depth below
        /// 0.5 or an edge below 2 is raised to that minimum, so new Trapezoid(0, 0, 0.2, 1, 10, d)
        /// ends with Depth 0.5, FrontEdge 2 and BackEdge 10. CreateHandles runs last so the handles
        /// are placed from the final values.
        /// </summary>
        public Trapezoid(double x, double y, double depth, double frontEdge, double backEdge, Direction orientation)
            : this()
        {
            yuwf = orientation;
            yuwf = x;
            yuwg = y;
            Depth = depth;
            FrontEdge = frontEdge;
            BackEdge = backEdge;
            CreateHandles();
        }

        #endregion
        #region Fields and properties

        #region Ancestor's properties overridden

        /// <summary>
        /// Moves the position by the difference between the requested and current value instead of
        /// assigning it directly; with PivotX at 10, setting 14 adds 4 to yuwf. DragPosition and
        /// its constrained axis lock go through this setter.
        /// </summary>
        protected override double PivotX
        {
            get => yuwf;
            set
            {
                double delta = value - PivotX;
                yuwf += delta;
            }
        }

        /// <summary>
        /// Same difference-based update as PivotX, applied to yuwg.
        /// </summary>
        protected override double PivotY
        {
            get => yuwg;
            set
            {
                double delta = value - PivotY;
                yuwg += delta;
            }
        }
        #endregion


        #region Properties

        /// <summary>
        /// X coordinate of the middle of the side edge between the top left and the front corner
        /// </summary>
        public double FrontMidX
        {
            // Midpoint of the side that joins TopLeft, which lies on the front edge, to
            // FrontCorner, which lies on the back edge. The setter translates the whole shape by
            // the change and does not move that side on its own.
            get => (TopLeftX + FrontCornerX) / 2;
            set
            {
                double delta = value - FrontMidX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Y coordinate of the middle of the side edge between the top left and the front corner
        /// </summary>
        public double FrontMidY
        {
            get => (TopLeftY + FrontCornerY) / 2;
            set
            {
                double delta = value - FrontMidY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// X coordinate of the middle of the side edge between the bottom left and the back corner
        /// </summary>
        public double BackMidX
        {
            // Midpoint of the opposite side, from BottomLeft to BackCorner; as with FrontMidX,
            // setting it translates the shape.
            get => (BottomLeftX + BackCornerX) / 2;
            set
            {
                double delta = value - BackMidX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Y coordinate of the middle of the side edge between the bottom left and the back corner
        /// </summary>
        public double BackMidY
        {
            get => (BottomLeftY + BackCornerY) / 2;
            set
            {
                double delta = value - BackMidY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Returns F parameter. It represents the length of the front edge of the trapezoid.
        /// </summary>
        public virtual double FrontEdge
        {
            get => bdkn;
            // Values under 2, including zero and negatives, are stored as 2, so assigning 0.5
            // leaves FrontEdge at 2. The AverageEdge setter reads the edge back after assigning it
            // to detect this clamp.
            set => bdkn = Math.Max(2, value);
        }

        /// <summary>
        /// Returns B parameter. It represents the length of the back edge of the trapezoid.
        /// </summary>
        public virtual double BackEdge
        {
            get => bdko;
            // Same lower bound of 2 as FrontEdge, so computed values such as FrontEdge / 3 in
            // FitToLine can be raised here.
            set => bdko = Math.Max(2, value);
        }

        /// <summary>
        /// Returns (F+B)/2 parameter.
        /// </summary>
        public double AverageEdge
        {
            get => (FrontEdge + BackEdge) / 2;
            set
            {
                // Shifts both edges by the same delta so their difference is kept. If clamping at
                // 2 stops one edge from reaching its target, the shortfall is taken from the
                // other, so the average still lands on the request. Example: FrontEdge 3, BackEdge
                // 9, AverageEdge set to 4: delta -2 gives targets 1 and 7, FrontEdge clamps to 2,
                // the 1 unit shortfall comes off BackEdge, leaving 2 and 6 with average 4. If both
                // edges clamp, the average ends above the request.
                double delta = value - AverageEdge;
                double newFront = FrontEdge + delta;
                double newBack = BackEdge + delta;
                FrontEdge = newFront;
                BackEdge = newBack;
                if (Math.Abs(FrontEdge - newFront) > .001)
                {
                    BackEdge -= FrontEdge - newFront;
                }
                else
                {
                    // Reached when FrontEdge took its target; the amount subtracted is zero unless
                    // BackEdge was the one clamped.
                    FrontEdge -= BackEdge - newBack;
                }
            }
        }

        /// <summary>
        /// Gets or sets the depth of the trapezoid.
        /// </summary>
        public override double DepthCopy
        {
            // Forwards to Depth, so reads and writes through DepthCopy get the same 0.5 minimum.
            // OnChildChanged uses it for the depth snapshot, and the center drags scale the edges
            // by it.
            get => Depth;
            set => Depth = value;
        }

        /// <summary>
        /// Depth of the Trapezoid, at least 0.5
        /// </summary>
        public override double Depth
        {
            get => base.Depth;
            // The 0.5 minimum also keeps Depth non-zero for the divisions in GetPositionDepth,
            // GetPositionEdge and GetEdgeLengthAt.
            set => base.Depth = Math.Max(0.5, value);
        }

        /// <summary>
        /// Returns the angle between the two side edges
        /// </summary>
        public Direction OpeningAngle
        {
            get
            {
                // Takes the direction of the side from BottomLeft to BackCorner, built with the Y
                // difference first as the Direction constructor is called throughout this file. It
                // then combines that through dbkj with the direction of the side from TopLeft to
                // FrontCorner. The corner drags round the result's wdpf when constrain is set.
                Direction angle = new Direction(BackCornerY - BottomLeftY, BackCornerX - BottomLeftX);
                angle.dbkj(new Direction(FrontCornerY - TopLeftY, FrontCornerX - TopLeftX));
                return angle;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the front left corner of the trapezoid
        /// </summary>
        public override double TopLeftX
        {
            // The four corner getters share one pattern. TopLeft and BottomLeft sit on the front
            // edge, half of FrontEdge on either side of its centre (LeftX, LeftY). FrontCorner and
            // BackCorner sit on the back edge, half of BackEdge on either side of (RightX,
            // RightY). X offsets use yuwf.wdpg and Y offsets use yuwf.wdpd, with opposite signs
            // for the two corners of one edge. Example: centre (8, 5), FrontEdge 4, wdpg 0 and
            // wdpd 1 give TopLeft (8, 3) and BottomLeft (8, 7).
            get => LeftX + yuwf.wdpg * FrontEdge / 2;
            set
            {
                double delta = value - TopLeftX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the front left corner of the trapezoid
        /// </summary>
        public override double TopLeftY
        {
            get => LeftY - yuwf.wdpd * FrontEdge / 2;
            set
            {
                double delta = value - TopLeftY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the front right corner of the trapezoid
        /// </summary>
        public override double BottomLeftX
        {
            // BottomLeft is TopLeft's partner across the front-edge centre, with both offsets
            // reversed in sign.
            get => LeftX - yuwf.wdpg * FrontEdge / 2;
            set
            {
                double delta = value - BottomLeftX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the front right corner of the trapezoid
        /// </summary>
        public override double BottomLeftY
        {
            get => LeftY + yuwf.wdpd * FrontEdge / 2;
            set
            {
                double delta = value - BottomLeftY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Gets or sets the X Coordinate of the front middle of the trapezoid
        /// </summary>
        public override double LeftX
        {
            // The front-edge centre lies half of Depth behind the pivot and RightX lies half of
            // Depth ahead of it, so the pivot is the midpoint of the two edge centres. Example: X
            // value 10, wdpd 1 and Depth 4 give LeftX 8 and RightX 12.
            get => yuwf - yuwf.wdpd * Depth / 2;
            set
            {
                double delta = value - LeftX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets or sets the Y Coordinate of the front middle of the trapezoid
        /// </summary>
        public override double LeftY
        {
            get => yuwg - yuwf.wdpg * Depth / 2;
            set
            {
                double delta = value - LeftY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Gets the coordinates of the back middle of the trapezoid
        /// </summary>
        public override double RightX
        {
            get => yuwf + yuwf.wdpd * Depth / 2;
            // The setter is protected, so code outside the class hierarchy can read the back
            // centre but must move the shape through the other setters.
            protected set
            {
                double delta = value - RightX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets the coordinates of the back middle of the trapezoid
        /// </summary>
        public override double RightY
        {
            get => yuwg + yuwf.wdpg * Depth / 2;
            protected set
            {
                double delta = value - RightY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the back left corner of the trapezoid
        /// </summary>
        public override double FrontCornerX
        {
            // FrontCorner lies on the back edge, half of BackEdge from (RightX, RightY), and
            // mirrors the way TopLeft is placed on the front edge.
            get => RightX + yuwf.wdpg * BackEdge / 2;
            set
            {
                double delta = value - FrontCornerX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the back left corner of the trapezoid
        /// </summary>
        public override double FrontCornerY
        {
            get => RightY - yuwf.wdpd * BackEdge / 2;
            set
            {
                double delta = value - FrontCornerY;
                yuwg = yuwg + delta;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the back right corner of the trapezoid
        /// </summary>
        public override double BackCornerX
        {
            // BackCorner is FrontCorner's partner across the back-edge centre, offset by the same
            // amounts with the signs reversed.
            get => RightX - yuwf.wdpg * BackEdge / 2;
            set
            {
                double delta = value - BackCornerX;
                yuwf = yuwf + delta;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the back right corner of the trapezoid
        /// </summary>
        public override double BackCornerY
        {
            get => RightY + yuwf.wdpd * BackEdge / 2;
            set
            {
                double delta = value - BackCornerY;
                yuwg = yuwg + delta;
            }
        }
        
        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the front left corner
        /// </summary>
        public System.Drawing.PointF TopLeftPoint
        {
            // Converts to float for the drawing types, so the point carries less precision than
            // the double coordinates. The setter applies X and then Y, and each assignment
            // translates the shape by its own difference rather than moving this corner alone.
            get => new PointF((float)TopLeftX, (float)TopLeftY);
            set
            {
                TopLeftX = value.X;
                TopLeftY = value.Y;
            }
        }

        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the front right corner
        /// </summary>
        public System.Drawing.PointF BottomLeftPoint
        {
            get => new PointF((float)BottomLeftX, (float)BottomLeftY);
            set
            {
                BottomLeftX = value.X;
                BottomLeftY = value.Y;
            }
        }

        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the back left corner
        /// </summary>
        public System.Drawing.PointF FrontCornerPoint
        {
            get => new PointF((float)FrontCornerX, (float)FrontCornerY);
            set
            {
                FrontCornerX = value.X;
                FrontCornerY = value.Y;
            }
        }

        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the back right corner
        /// </summary>
        public System.Drawing.PointF BackCornerPoint
        {
            get => new PointF((float)BackCornerX, (float)BackCornerY);
            set
            {
                BackCornerX = value.X;
                BackCornerY = value.Y;
            }
        }

        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the middle of the side edge between the top left and the front corner
        /// </summary>
        public PointF EdgeMidPoint
        {
            // EdgeMidPoint is the FrontMid pair as one point. DragBackMid reads it and reassigns
            // it to hold that side in place while AverageEdge changes.
            get => new PointF((float)FrontMidX, (float)FrontMidY);
            set
            {
                FrontMidX = value.X;
                FrontMidY = value.Y;
            }
        }

        /// <summary>
        /// Returns X,Y Coordinates formed into a PointF struct representing
        /// the middle of the side edge between the bottom left and the back corner
        /// </summary>
        public PointF BackMidPoint
        {
            // BackMidPoint plays the same holding role for DragFrontMid.
            get => new PointF((float)BackMidX, (float)BackMidY);
            set
            {
                BackMidX = value.X;
                BackMidY = value.Y;
            }
        }

        /// <summary>
        /// Returns a line segment representing the FrontEdge
        /// </summary>
        public virtual LineSegment FrontEdgeSegment => new LineSegment(TopLeftPoint, BottomLeftPoint);

        /// <summary>
        /// Returns a line segment representing the LeftEdge
        /// </summary>
        public virtual LineSegment LeftEdgeSegment => new LineSegment(BottomLeftPoint, BackCornerPoint);

        /// <summary>
        /// Returns a line segment representing the BackEdge
        /// </summary>
        public virtual LineSegment BackEdgeSegment => new LineSegment(BackCornerPoint, FrontCornerPoint);

        /// <summary>
        /// Returns a line segment representing the RightEdge
        /// </summary>
        public virtual LineSegment RightEdgeSegment => new LineSegment(FrontCornerPoint, TopLeftPoint);

        /// <summary>
        /// Returns the four corner points of the trapezoid
        /// </summary>
        public System.Drawing.PointF[] CornerPoints => new PointF[] { TopLeftPoint, BottomLeftPoint, BackCornerPoint, FrontCornerPoint };


        /// <summary>
        /// Gets an array containing the outline of the shape.
        /// </summary>
        protected override LineSegment[] EdgeSegments
        {
            // Orders the sides front, left, back, right, so consecutive segments share end points
            // and trace TopLeft, BottomLeft, BackCorner, FrontCorner and back to TopLeft.
            // DragPosition passes this array to the snapper together with CornerPoints, which
            // lists the corners in that same order.
            get
            {
                LineSegment[] segments = new LineSegment[4];
                segments[0] = FrontEdgeSegment;
                segments[1] = LeftEdgeSegment;
                segments[2] = BackEdgeSegment;
                segments[3] = RightEdgeSegment;
                return segments;
            }
        }

        /// <summary>
        /// The Initial values hold what the shape measured when the current drag began, and NaN
        /// means no snapshot yet. They are filled in OnChildChanged, read by the constrained drags
        /// as the reference for scaling and axis locking, and reset to NaN in OnHandleDragged.
        /// </summary>
        protected double InitialDepth
        {
            get => bdkp;

            set => bdkp = value;
        }

        protected double InitialBackEdge
        {
            get => bdkq;
            set => bdkq = value;
        }

        protected double InitialFrontEdge
        {
            get => bdkr;
            set => bdkr = value;
        }

        protected double InitialPivotX
        {
            get => bdiw;
            set => bdiw = value;
        }

        protected double InitialPivotY
        {
            get => bdix;
            set => bdix = value;
        }

        /// <summary>
        /// DragRotator replaces StartDirection with Rotator.hvof.dbki() at the start of a rotation.
        /// On release it compares against this value to decide whether to report a change.
        /// </summary>
        protected Direction StartDirection
        {
            get => bdks;

            private set => bdks = value;
        }

        /// <summary>
        /// The handle properties are filled once by CreateHandles and afterwards only repositioned
        /// by UpdateHandles. OnChildChanged finds which handle was dragged by comparing the sender
        /// against them.
        /// </summary>
        protected ControlHandle FrontCenterHandle
        {
            get => bdkt;

            private set => bdkt = value;
        }

        protected ControlHandle BackCenterHandle
        {
            get => bdku;

            private set => bdku = value;
        }

        protected ControlHandle FrontMidHandle
        {
            get => bdkv;

            private set => bdkv = value;
        }

        protected ControlHandle BackMidHandle
        {
            get => bdkw;

            private set => bdkw = value;
        }

        protected ControlHandle TopLeftHandle
        {
            get => bdkx;

            private set => bdkx = value;
        }

        protected ControlHandle BottomLeftHandle
        {
            get => bdky;

            private set => bdky = value;
        }

        protected ControlHandle FrontHandle
        {
            get => bdkz;

            private set => bdkz = value;
        }

        protected ControlHandle BackHandle
        {
            get => bdla;

            private set => bdla = value;
        }

        protected RotateHandle Rotator
        {
            get => bdlb;

            private set => bdlb = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps FrontEdge and widens the back so each side leans out by Depth·tan(angle/2), with
        /// the angle in radians as Math.Tan expects. Example: FrontEdge 4, Depth 10 and angle π/2
        /// give tan(π/4) = 1 and BackEdge 24. A negative angle can push the result under 2, where
        /// the setter clamps it.
        /// </summary>
        public virtual void SetBackAngle(double angle)
        {
            BackEdge = FrontEdge + 2 * Depth * Math.Tan(angle / 2);
        }

        /// <summary>
        /// Inverse of SetBackAngle, holding BackEdge: BackEdge 24, Depth 10 and angle π/2 give
        /// FrontEdge 4. A wide angle on a short back edge yields a value under 2, which the setter
        /// raises.
        /// </summary>
        public virtual void SetFrontAngle(double angle)
        {
            FrontEdge = BackEdge - 2 * Depth * Math.Tan(angle / 2);
        }


        public override string GetShapeName()
        {
            return "Trapezoid";
        }

        /// <summary>
        /// Creates a clone and adds it to the parent collection
        /// </summary>
        public override object Clone()
        {
            // Builds the clone through the full constructor, so it gets its own handles, with
            // yuwf.dbki() as its orientation. The clone is then handed to the parent collection
            // through pey before it is returned.
            Trapezoid clone = new Trapezoid(yuwf, yuwg, Depth, FrontEdge, BackEdge, yuwf.dbki());
            ShapeCollection parent = yuwf;
            parent.pey(clone);
            return clone;
        }

        public override System.Collections.Generic.List<ControlHandle> CreateHandles()
        {
            // Handles are created while tftw is still null; later calls skip straight to
            // collecting and repositioning them. Each handle, the rotator included, sends atrc to
            // OnHandleDragged and atrb to OnChildChanged, which is how drag events reach this
            // class.
            if (tftw == null)
            {
                // tftw gets a different style from the other handles and has fofl turned off. It
                // is the handle that OnChildChanged routes to DragPosition and that UpdateHandles
                // places on the pivot.
                tftw = new ControlHandle(0, 0, HandleStyle.moec, this, false);
                tftw.fofl = false;
                tftw.atrc += OnHandleDragged;
                tftw.atrb += OnChildChanged;

                FrontCenterHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                FrontCenterHandle.atrc += OnHandleDragged;
                FrontCenterHandle.atrb += OnChildChanged;

                BackCenterHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                BackCenterHandle.atrc += OnHandleDragged;
                BackCenterHandle.atrb += OnChildChanged;

                FrontMidHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                FrontMidHandle.atrc += OnHandleDragged;
                FrontMidHandle.atrb += OnChildChanged;

                BackMidHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                BackMidHandle.atrc += OnHandleDragged;
                BackMidHandle.atrb += OnChildChanged;

                TopLeftHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                TopLeftHandle.atrc += OnHandleDragged;
                TopLeftHandle.atrb += OnChildChanged;

                BottomLeftHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                BottomLeftHandle.atrc += OnHandleDragged;
                BottomLeftHandle.atrb += OnChildChanged;

                FrontHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                FrontHandle.atrc += OnHandleDragged;
                FrontHandle.atrb += OnChildChanged;

                BackHandle = new ControlHandle(0, 0, HandleStyle.moeb, this, false);
                BackHandle.atrc += OnHandleDragged;
                BackHandle.atrb += OnChildChanged;

                // The rotator starts at the orientation's wdpe plus 180 degrees, the same offset
                // that OnChildChanged and DragRotator compare against.
                Rotator = new RotateHandle(0, 0, 20, new Direction(yuwf.wdpe +
                    180), 1, this, false);
                Rotator.atrb += OnChildChanged;
                Rotator.atrc += OnHandleDragged;
            }

            // The handles are reference objects, as the null test above shows, so positioning them
            // in UpdateHandles after the list is built still affects the entries that are
            // returned.
            List<ControlHandle> handles = CollectHandles();
            UpdateHandles();
            return handles;
        }

        /// <summary>
        /// Calculates the graphic path representing the shape of the trapezoid.
        /// </summary>
        public override GraphicsPath BuildOutlinePath()
        {
            // AddLine joins consecutive lines into one figure, and CloseFigure draws the closing
            // side from the last point back to the first. RightEdgeSegment is therefore not added
            // separately.
            GraphicsPath path = new GraphicsPath();
            path.AddLine(FrontEdgeSegment.ctso, FrontEdgeSegment.ctsp);
            path.AddLine(LeftEdgeSegment.ctso, LeftEdgeSegment.ctsp);
            path.AddLine(BackEdgeSegment.ctso, BackEdgeSegment.ctsp);
            path.CloseFigure();
            return path;
        }

        public override System.Drawing.Drawing2D.GraphicsPath BuildPath(double size)
        {
            // BuildPath can run before any handle exists. Creating the handles here makes sure
            // Rotator is set, because its direction is read on the next line.
            if (Rotator == null)
            {
                CreateHandles();
            }
            return wdbs(new Direction(Rotator.hvof.wdpe
                - Direction.wdpf.wdpe), size);
        }

        public override System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> IntersectLine(double x, double y, Direction direction)
        {
            // Each side is tested with gieb, and a result with NaN coordinates is treated as no
            // hit. A hit equal to an earlier one is dropped, which happens when the line passes
            // through a corner shared by two sides.
            List<PointF> intersections = new List<PointF>();
            PointF first = global::GeometryHelper.gieb(x, y, direction, FrontCornerX, FrontCornerY, TopLeftX, TopLeftY);
            if (!float.IsNaN(first.X) && !float.IsNaN(first.Y))
            {
                intersections.Add(first);
            }

            PointF second = global::GeometryHelper.gieb(x, y, direction, TopLeftX, TopLeftY, BottomLeftX, BottomLeftY);
            if (!float.IsNaN(second.X) && !float.IsNaN(second.Y)
                && (intersections.Count == 0 || first != second))
            {
                intersections.Add(second);
            }

            PointF third = global::GeometryHelper.gieb(x, y, direction, BottomLeftX, BottomLeftY, BackCornerX, BackCornerY);
            if (!float.IsNaN(third.X) && !float.IsNaN(third.Y)
                && (intersections.Count == 0
                || (first != third && second != third)))
            {
                intersections.Add(third);
            }

            PointF fourth = global::GeometryHelper.gieb(x, y, direction, BackCornerX, BackCornerY, FrontCornerX, FrontCornerY);
            if (!float.IsNaN(fourth.X) && !float.IsNaN(fourth.Y)
                && (intersections.Count == 0
                || (first != fourth && second != fourth && third != fourth)))
            {
                intersections.Add(fourth);
            }


            var paths = new List<GraphicsPath>();
            if (intersections.Count == 0)
            {
                return paths;
            }
            // Points are consumed in pairs to form segments. An odd count, such as a line grazing
            // one corner, gets its last point doubled and yields a zero-length segment.
            if (intersections.Count % 2 > 0)
            {
                intersections.Add(intersections[intersections.Count - 1]);
            }
            // Sorting with PointOrdering puts the hits in sequence, so the consecutive pairs 0–1,
            // 2–3 and so on form the segments.
            intersections.Sort(s4ge.PointOrdering.Compare);

            for (int i = 0; i < intersections.Count; i += 2)
            {
                var path = new GraphicsPath();
                // Both end points of a pair are passed through the gieb overload that takes a
                // point, 0 and the original line, before the segment is added as its own path.
                var start = global::GeometryHelper.gieb(intersections[i].X,
                    intersections[i].Y, 0, x, y, direction);
                var end = global::GeometryHelper.gieb(intersections[i + 1].X,
                    intersections[i + 1].Y, 0, x, y, direction);

                path.AddLine(start.X, start.Y, end.X, end.Y);
                paths.Add(path);
            }
            return paths;
        }


        /// <summary>
        /// Returns a property collection representing the properties of the Trapezoid
        /// AudienceZone
        /// </summary>
        public PropertyStore ToPropertyBag()
        {
            // Produces three parallel sections keyed by the same seven names. Properties holds the
            // values, Labels repeats each key as its display text, and Units gives metres,
            // degrees, or an empty unit for Label.
            PropertyStore bag = new PropertyStore();

            string section = "Properties";
            SettingsExtensions.mqdz(bag, section, "Depth", Depth);
            SettingsExtensions.mqdz(bag, section, "FrontEdge", FrontEdge);
            SettingsExtensions.mqdz(bag, section, "BackEdge", BackEdge);
            // Orientation is written from wdpe, which the Units section below marks as degrees.
            SettingsExtensions.mqdz(bag, section, "Orientation", yuwf.wdpe);
            SettingsExtensions.mqdz(bag, section, "X", yuwf);
            SettingsExtensions.mqdz(bag, section, "Y", yuwg);
            SettingsExtensions.mqdz(bag, section, "Label", this.yuwh);

            section = "Labels";
            SettingsExtensions.mqdz(bag, section, "Depth", "Depth");
            SettingsExtensions.mqdz(bag, section, "FrontEdge", "FrontEdge");
            SettingsExtensions.mqdz(bag, section, "BackEdge", "BackEdge");
            SettingsExtensions.mqdz(bag, section, "Orientation", "Orientation");
            SettingsExtensions.mqdz(bag, section, "X", "X");
            SettingsExtensions.mqdz(bag, section, "Y", "Y");
            SettingsExtensions.mqdz(bag, section, "Label", "Label");


            section = "Units";
            SettingsExtensions.mqdz(bag, section, "Depth", "m");
            SettingsExtensions.mqdz(bag, section, "FrontEdge", "m");
            SettingsExtensions.mqdz(bag, section, "BackEdge", "m");
            SettingsExtensions.mqdz(bag, section, "Orientation", "degree");
            SettingsExtensions.mqdz(bag, section, "X", "m");
            SettingsExtensions.mqdz(bag, section, "Y", "m");
            SettingsExtensions.mqdz(bag, section, "Label", "");

            return bag;
        }
        /// <summary>
        /// Calculates all geometry according to the two points of a mouse drag.
        /// Used when creating a new object
        /// </summary>
        public override void FitToLine(System.Drawing.PointF start
            , System.Drawing.PointF end, GeometryHelper snapper, bool adjustEdges)
        {
            // Resets the orientation to new Direction(0) before measuring. The horizontal drag
            // distance then becomes Depth and the vertical distance an edge length.
            yuwf = new Direction(0);

            // Depth
            Depth = Math.Abs(end.X - start.X);
            double height = Math.Abs(end.Y - start.Y);
            // First set the height of the trapezoid
            if (end.X > start.X)
            {
                LeftX = start.X;
                BackEdge = height;
            }
            else
            {
                RightX = start.X;
                FrontEdge = height;
            }

            // Centres the shape vertically between the two points; start (0, 0) and end (12, 9)
            // give 4.5.
            LeftY = (start.Y + end.Y) / 2f;
            // Store the starting coordinates of the point
            var fixedEdgePoint = GetFixedEdgePoint(start, end);

            // The snapper adjusts the edge away from the start. The point returned by
            // GetFixedEdgePoint is saved first and put back afterwards, because a Depth change
            // moves both edges around the pivot.
            if (end.X > start.X)
            {
                Depth += GeometryHelper.mlbv(snapper,
                    new LineSegment[] { BackEdgeSegment },
                        SnapSettings.fbne);
            }
            else
            {
                Depth += GeometryHelper.mlbv(snapper,
                    new LineSegment[] { FrontEdgeSegment },
                        SnapSettings.fbne);
            }

            RestoreFixedEdgePoint(start, end, fixedEdgePoint);

            // Store the starting coordinates of the point
            var fixedCornerPoint = GetFixedCornerPoint(start, end);

            // The quadrant of the drag picks which corner stays under the start and which edge is
            // long. The short edge is set to a third of the long one, and the long edge is snapped
            // through AverageEdge, which moves both edges. The short edge is then recomputed so
            // the one-to-three ratio holds after the snap. Example: start (0, 0) and end (12, 9)
            // give Depth 12, BackEdge 9 and FrontEdge 3.
            if (end.Y > start.Y && end.X > start.X)
            {
                FrontEdge = BackEdge / 3;
                AverageEdge += GeometryHelper.mlbv(snapper,
                    new LineSegment[] { new LineSegment(FrontCornerPoint, BackCornerPoint) },
                        false, SnapSettings.fbne);
                FrontEdge = BackEdge / 3;
            }
            else if (end.Y > start.Y && end.X <= start.X)
            {
                BackEdge = FrontEdge / 3;
                AverageEdge += GeometryHelper.mlbv(snapper,
                        new LineSegment[] { new LineSegment(TopLeftPoint, BottomLeftPoint) },
                            false, SnapSettings.fbne);
                BackEdge = FrontEdge / 3;
            }
            else if (end.X > start.X)
            {
                FrontEdge = BackEdge / 3;
                AverageEdge += GeometryHelper.mlbv(snapper,
                    new LineSegment[] { new LineSegment(BackCornerPoint, FrontCornerPoint) },
                        false, SnapSettings.fbne);
                FrontEdge = BackEdge / 3;
            }
            else
            {
                BackEdge = FrontEdge / 3;
                AverageEdge += GeometryHelper.mlbv(snapper,
                    new LineSegment[] { new LineSegment(BottomLeftPoint, TopLeftPoint) },
                        false, SnapSettings.fbne);
                BackEdge = FrontEdge / 3;
            }

            // Return the first point back
            RestoreFixedCornerPoint(start, end, fixedCornerPoint);

            // If Depth is longer than both edges, the longer edge is set to Depth and the other to
            // a third of it, holding the quadrant corner. Otherwise Depth becomes the longer edge,
            // holding the point from GetFixedEdgePoint. Continuing the example: Depth 12 exceeds 9
            // and 3, so BackEdge becomes 12 and FrontEdge 4. With Depth 6, BackEdge 9 and
            // FrontEdge 3, Depth becomes 9 instead.
            if (adjustEdges)
            {
                // Store the two length values before changing
                double back = BackEdge;
                double front = FrontEdge;

                if (this.Depth > front && this.Depth > back)
                {
                    var cornerPoint = GetFixedCornerPoint(start, end);
                    // Set the longer edge to the depth, the other one to a third of it
                    if (back > front)
                    {
                        BackEdge = this.Depth;
                        FrontEdge = BackEdge / 3;
                    }
                    else
                    {
                        FrontEdge = this.Depth;
                        BackEdge = FrontEdge / 3;
                    }
                    RestoreFixedCornerPoint(start, end, cornerPoint);
                }
                // Use the longest edge
                else
                {
                    var edgePoint = GetFixedEdgePoint(start, end);
                    this.Depth = Math.Max(back, front);
                    RestoreFixedEdgePoint(start, end, edgePoint);
                }
            }
        }

        /// <summary>
        /// Writes the parameters of the trapezoid (depth, front and back
        /// edge) into the specified property writer, using the
        /// specified key
        /// </summary>
        /// <param name="writer">Property writer (e.g. for writing to XML)</param>
        /// <param name="key">Key under which all parameters should be
        /// written</param>
        public override void WriteProperties(PropertyStore writer, string key)
        {
            // The base writes its own values under the same key first, and the three size values
            // follow. ReadProperties reads them back as the key plus ".Depth", ".FrontEdge" and
            // ".BackEdge".
            base.WriteProperties(writer, key);

            SettingsExtensions.mqdz(writer, key, "Depth", Depth);
            SettingsExtensions.mqdz(writer, key, "FrontEdge", FrontEdge);
            SettingsExtensions.mqdz(writer, key, "BackEdge", BackEdge);
        }

        /// <summary>
        /// Takes a property collection and writes the parameters
        /// from that collection to the AudienceZone
        /// </summary>
        /// <param name="reader">a property collection which you want to
        /// value the AudienceZone from</param>
        /// <param name="key">Key under which the parameters are stored</param>
        protected override void ReadProperties(PropertyStore reader, string key)
        {
            // Each read passes the current value together with the key. Values go through the
            // clamping setters, so a stored depth of 0.1 comes back as 0.5. Depth is read before
            // the two edges.
            Depth = reader.vqse(key + ".Depth", Depth);
            FrontEdge = reader.vqse(key + ".FrontEdge", FrontEdge);
            BackEdge = reader.vqse(key + ".BackEdge", BackEdge);
        }

        #region Geometry Calculations

        // Various Functions that calculate geometric properties of the
        // object. These are used for moving the object, snapping, and
        // output calculations
        #region Boundaries & Locations

        /// <summary>
        /// Returns the X coordinate of top/left corner
        /// </summary>
        public override double GetTopAnchorX(ShapeBounds bounds)
        {
            // The anchor methods form two groups. The four X-named ones start from GetLeftX or
            // GetLeftY and offset by half of GetPositionDepth. The four Y-named ones start from
            // GetRightX or GetRightY and offset by half of GetPositionEdge. In both groups the
            // wdpg offset is applied to X results and the wdpd offset to Y results, and the sign
            // picks the side of the axis.
            return GetLeftX(bounds) + yuwf.wdpg
                * GetPositionDepth(bounds) / 2;
        }

        /// <summary>
        /// Gets the X coordinate of top/right corner
        /// </summary>
        public override double GetBottomAnchorX(ShapeBounds bounds)
        {
            // Starts from GetLeftY and subtracts the wdpd share of half the width at ydlp.
            return GetLeftY(bounds) - yuwf.wdpd
                * GetPositionDepth(bounds) / 2;
        }

        /// <summary>
        /// Gets the X coordinate of bottom/left corner
        /// </summary>
        public override double GetLeftAnchorX(ShapeBounds bounds)
        {
            // Counterpart of GetTopAnchorX on the other side of the axis, with the wdpg offset
            // subtracted.
            return GetLeftX(bounds) - yuwf.wdpg
                * GetPositionDepth(bounds) / 2;
        }

        /// <summary>
        /// Gets the X coordinate of bottom/right corner
        /// </summary>
        public override double GetRightAnchorX(ShapeBounds bounds)
        {
            // Counterpart of GetBottomAnchorX on the other side of the axis, with the wdpd offset
            // added.
            return GetLeftY(bounds) + yuwf.wdpd
                * GetPositionDepth(bounds) / 2;
        }

        public override double GetTopAnchorY(
            ShapeBounds bounds)
        {
            // Same construction as GetTopAnchorX, but at the ydlr position and using the width
            // from GetPositionEdge.
            return GetRightX(bounds) + yuwf.wdpg
                * GetPositionEdge(bounds) / 2;
        }

        public override double GetBottomAnchorY(
            ShapeBounds bounds)
        {
            // Subtracts the wdpd share of half the width at ydlr from GetRightY.
            return GetRightY(bounds) - yuwf.wdpd
                * GetPositionEdge(bounds) / 2;
        }

        public override double GetLeftAnchorY(
            ShapeBounds bounds)
        {
            // Mirrors GetTopAnchorY across the axis by subtracting the wdpg offset.
            return GetRightX(bounds) - yuwf.wdpg
                * GetPositionEdge(bounds) / 2;
        }

        public override double GetRightAnchorY(
            ShapeBounds bounds)
        {
            // Mirrors GetBottomAnchorY across the axis by adding the wdpd offset.
            return GetRightY(bounds) + yuwf.wdpd
                * GetPositionEdge(bounds) / 2;
        }

        /// <summary>
        /// Gets the X coordinate of the centre of the front edge
        /// </summary>
        public override double GetLeftX(
            ShapeBounds bounds)
        {
            // Moves from the pivot toward the front edge by Depth/2 and then back toward the rear
            // by bounds.ydlp, so ydlp 0 gives LeftX. Example: X value 10, wdpd 1, Depth 10 and
            // ydlp 3 give 10 − (5 − 3) = 8.
            return yuwf - yuwf.wdpd * (Depth / 2
                - bounds.ydlp);
        }

        /// <summary>
        /// Gets the Y coordinate of the centre of the front edge
        /// </summary>
        public override double GetLeftY(
            ShapeBounds bounds)
        {
            // Same construction as GetLeftX on the Y axis, using wdpg.
            return yuwg -
                yuwf.wdpg * (Depth / 2
                    - bounds.ydlp);
        }

        public override double GetRightX(
            ShapeBounds bounds)
        {
            // Uses the same formula as GetLeftX with ydlr, so ydlr is also measured from the front
            // edge; ydlr equal to Depth lands on RightX. Example: X value 10, wdpd 1, Depth 10 and
            // ydlr 10 give 15.
            return yuwf - yuwf.wdpd * (Depth / 2
                - bounds.ydlr);
        }

        public override double GetRightY(
            ShapeBounds bounds)
        {
            return yuwg -
                yuwf.wdpg * (Depth / 2
                    - bounds.ydlr);
        }
        #endregion

        public override System.Collections.Generic.ICollection<OutlinePath> BuildGroups(ShapeBounds bounds)
        {
            List<OutlinePoint> points = new List<OutlinePoint>();
            // Builds four outline points: both ends of the cross-section at ydlp and at ydlr, each
            // at plus and minus half the local width from GetEdgeLengthAt, with ydlq and ydls as
            // the third values.
            points.Add(new OutlinePoint(bounds.ydlp, GetEdgeLengthAt(bounds.ydlp) / 2
                , bounds.ydlq));
            points.Add(new OutlinePoint(bounds.ydlp, -GetEdgeLengthAt(bounds.ydlp) / 2
                , bounds.ydlq));
            points.Add(new OutlinePoint(bounds.ydlr, GetEdgeLengthAt(bounds.ydlr) / 2
                , bounds.ydls));
            points.Add(new OutlinePoint(bounds.ydlr, -GetEdgeLengthAt(bounds.ydlr) / 2
                , bounds.ydls));

            // Splits the quadrilateral into two triangles, points 1–3 and points 0–2. They share
            // the diagonal from the minus-side point at ydlp to the plus-side point at ydlr.
            return new List<OutlinePath> {
                new OutlinePath(points.Skip(1).Take(3)),
                new OutlinePath(points.Take(3)) };
        }

        protected override void UpdateHandles()
        {
            // The base positions its own handles first. Then tftw and the rotator go to the pivot,
            // the center handles to the edge centres, the mid handles to the side midpoints and
            // the corner handles to their corners.
            base.UpdateHandles();

            tftw.gyil = PivotX;
            tftw.gyim = PivotY;

            FrontCenterHandle.gyil = LeftX;
            FrontCenterHandle.gyim = LeftY;
            FrontCenterHandle.fofm = true;
            // Center handles take the orientation's wdpe unchanged. Handles on the
            // TopLeft–FrontCorner side take wdpe minus 90, and those on the BottomLeft–BackCorner
            // side take wdpe plus 90.
            FrontCenterHandle.gyil.wdpe = yuwf.wdpe;

            BackCenterHandle.gyil = RightX;
            BackCenterHandle.gyim = RightY;
            BackCenterHandle.fofm = true;
            BackCenterHandle.gyil.wdpe = yuwf.wdpe;

            FrontMidHandle.gyil = (TopLeftX + FrontCornerX) / 2;
            FrontMidHandle.gyim = (TopLeftY + FrontCornerY) / 2;
            FrontMidHandle.fofm = true;
            FrontMidHandle.gyil.wdpe = yuwf.wdpe - 90;

            BackMidHandle.gyil = (BottomLeftX + BackCornerX) / 2;
            BackMidHandle.gyim = (BottomLeftY + BackCornerY) / 2;
            BackMidHandle.fofm = true;
            BackMidHandle.gyil.wdpe = yuwf.wdpe + 90;

            TopLeftHandle.gyil = TopLeftX;
            TopLeftHandle.gyim = TopLeftY;
            TopLeftHandle.fofm = true;
            TopLeftHandle.gyil.wdpe = yuwf.wdpe - 90;

            BottomLeftHandle.gyil = BottomLeftX;
            BottomLeftHandle.gyim = BottomLeftY;
            BottomLeftHandle.fofm = true;
            BottomLeftHandle.gyil.wdpe = yuwf.wdpe + 90;

            FrontHandle.gyil = FrontCornerX;
            FrontHandle.gyim = FrontCornerY;
            FrontHandle.fofm = true;
            FrontHandle.gyil.wdpe = yuwf.wdpe - 90;

            BackHandle.gyil = BackCornerX;
            BackHandle.gyim = BackCornerY;
            BackHandle.fofm = true;
            BackHandle.gyil.wdpe = yuwf.wdpe + 90;

            Rotator.hvof = PivotX;
            Rotator.hvog = PivotY;
            // When StartDirection.wdpd holds, the rotator direction becomes wdpe plus
            // Direction.wdpf.wdpe, the same sum that BuildPath subtracts back out.
            if (StartDirection.wdpd)
            {
                Rotator.hvof = new Direction(yuwf.wdpe
                    + Direction.wdpf.wdpe);
            }

            Rotator.hvoh = 15;
        }

        protected override void OnChildChanged(
            object sender, double x, double y, bool constrain, GeometryHelper snapper, ProjectChangedStage stage)
        {
            // wdbs receives the Dragging flag for every stage except FinishedDragging, so the
            // final update of a drag is reported without it.
            AudienceZoneChangedTypes changeTypes = stage == ProjectChangedStage.FinishedDragging
                ? AudienceZoneChangedTypes.None
                : AudienceZoneChangedTypes.Dragging;

            // Snapshots are taken only while they are still NaN, so the values from the first
            // event of a drag survive later events until OnHandleDragged clears them. The
            // constrained drags scale against these starting values rather than against values
            // they have already changed.
            if (double.IsNaN(InitialDepth))
            {
                InitialDepth = DepthCopy;
            }
            if (double.IsNaN(InitialBackEdge))
            {
                InitialBackEdge = BackEdge;
            }
            if (double.IsNaN(InitialFrontEdge))
            {
                InitialFrontEdge = FrontEdge;
            }
            if (double.IsNaN(InitialPivotX))
            {
                InitialPivotX = PivotX;
            }
            if (double.IsNaN(InitialPivotY))
            {
                InitialPivotY = PivotY;
            }
            // Under the same StartDirection.wdpd test used in UpdateHandles, the rotator is put
            // back at the orientation plus 180 before dispatching.
            if (StartDirection.wdpd)
            {
                Rotator.hvof = new Direction(yuwf.wdpe + 180);
            }
            // bdjp is filled from yuwf.tvav(this) on the first event and kept afterwards.
            if (bdjp == null)
            {
                bdjp = yuwf.tvav(this);
            }
            // Handles are matched by reference, one Drag method each, while the rotator is matched
            // with Equals. Any other sender goes to the base handler.
            if (sender == tftw)
            {
                DragPosition(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == FrontCenterHandle)
            {
                DragFrontCenter(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == BackCenterHandle)
            {
                DragBackCenter(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == FrontMidHandle)
            {
                DragFrontMid(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == BackMidHandle)
            {
                DragBackMid(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == FrontHandle)
            {
                DragFrontCorner(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == BackHandle)
            {
                DragBackCorner(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == TopLeftHandle)
            {
                DragTopLeftCorner(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender == BottomLeftHandle)
            {
                DragBottomLeftCorner(x, y, constrain, snapper, stage, changeTypes);
            }
            else if (sender.Equals(Rotator))
            {
                DragRotator(x, y, stage, changeTypes);
            }
            else
            {
                base.OnChildChanged(sender, x, y, constrain, snapper, stage);
                // After the base has handled bdld, the rotator is realigned to the orientation
                // plus 180 and a full change is reported with the ClickOnly stage.
                if (sender == bdld)
                {
                    Rotator.hvof.wdpe = yuwf.wdpe + 180;
                    wdbs(Rotator.ejas(),
                        AudienceZoneChangedTypes.All | changeTypes, ProjectChangedStage.ClickOnly);
                }
            }
        }

        /// <summary>
        /// Turns the shape by the rotate handle, in steps of 180 degrees.
        /// </summary>
        private void DragRotator(Double x
            , Double y, ProjectChangedStage stage
            , AudienceZoneChangedTypes changeTypes)
        {
            // The first rotation event records the rotator direction through dbki, so the release
            // can tell whether the angle ended up different.
            if (StartDirection.wdpd)
            {
                StartDirection = Rotator.hvof.dbki();
            }

            // Calculate new angle
            Double dx = x
                - PivotX;
            Double dy = y
                - PivotY;
            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            // Rounds the pointer angle, taken relative to the orientation, to a multiple of 180
            // degrees, so the handle can only flip to one side or the other. Example: 100 degrees
            // rounds to 180, and 80 degrees rounds to 0.
            Double snappedAngle = Math.Round(direction.wdpe / 180)
                * 180;
            Direction previous = Rotator.hvof.dbki();
            // Set the angle on the rotate handle to match
            Rotator.hvof.wdpe
                = yuwf.wdpe + snappedAngle;

            if (stage == ProjectChangedStage.FinishedDragging)
            {
                PointF position = yuwf;
                // On release, the rotator's offset from the orientation decides whether the shape
                // flips. With orientation 0 and rotator 180, |0 % 360| is 0 and nothing is
                // swapped. With rotator 0 the value is 180, so the front and back lengths trade
                // places, and a RightTrapezoid also toggles htfs, while the orientation turns by
                // 180 degrees.
                if (Math.Abs((yuwf.wdpe -
                    Rotator.hvof.wdpe + 180) % 360) > 45)
                {
                    if (this is RightTrapezoid)
                        ((RightTrapezoid)this).htfs = !((RightTrapezoid)this).htfs;

                    Double swap = FrontEdge;
                    FrontEdge = BackEdge;
                    BackEdge = swap;
                }

                // The position was saved before the orientation changes and is assigned back
                // afterwards, so the turn happens in place.
                yuwf = new Direction(Rotator.hvof.wdpe - 180);
                yuwf = position;

                // On release, a change is reported only if the final angle differs from the one
                // recorded at the start. During the drag, a change is reported only when the
                // snapped angle differs from the previous event's.
                if (Math.Abs(StartDirection.wdpe - Rotator.hvof.wdpe) > .001)
                    wdbs(Rotator.ejas(),
                        AudienceZoneChangedTypes.All, stage);
            }
            else if (Math.Abs(previous.wdpe - Rotator.hvof.wdpe) > .001)
                wdbs(Rotator.ejas(),
                    AudienceZoneChangedTypes.All | changeTypes, ProjectChangedStage.ClickOnly);
        }

        private void DragBottomLeftCorner(Double x
            , Double y
            , bool constrain, GeometryHelper snapper, ProjectChangedStage stage
            , AudienceZoneChangedTypes changeTypes)
        {
            // Measures from TopLeft, the other corner of the front edge, and multiplies the
            // distance by direction.wdpd. FrontEdge grows by twice the excess because the edge
            // stays centred: FrontEdge 4 and a distance of 5 give 6, which moves each corner out
            // by 1 and puts the dragged corner 5 from where TopLeft stood.
            Double dx = x - TopLeftX;
            Double dy = y - TopLeftY;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbkj(Direction.wdpe);
            Double distance = Math.Sqrt((dx * dx)
                + (dy * dy))
                * direction.wdpd;
            Double change = distance - FrontEdge;
            FrontEdge = FrontEdge + 2 * change;
            FrontEdge = FrontEdge + 2 * GeometryHelper.mlbv(snapper,
                new LineSegment[] { new LineSegment(TopLeftPoint, BottomLeftPoint) },
                    false, SnapSettings.fbne);

            // With constrain, the opening angle is rounded to a multiple of π/18, which is 10
            // degrees since SetFrontAngle passes it to Math.Tan. FrontEdge is then rebuilt from
            // that angle with BackEdge held.
            if (constrain)
                SetFrontAngle(Math.Round(OpeningAngle.wdpf /
                    (Math.PI / 18)) * (Math.PI / 18));

            wdbs(BottomLeftHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragTopLeftCorner(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // Mirror of DragBottomLeftCorner: it measures from BottomLeft and snaps the same edge
            // with its end points reversed.
            Double dx = x - BottomLeftX;
            Double dy = y - BottomLeftY;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbki(Direction.wdpe);
            // 2.Calculate distance moved
            Double distance = Math.Sqrt((dx * dx) +
                (dy * dy))
                * direction.wdpd;
            Double change = distance - FrontEdge;
            FrontEdge = FrontEdge + 2 * change;
            FrontEdge = FrontEdge + 2 * GeometryHelper.mlbv(snapper,
                            new LineSegment[] { new LineSegment(BottomLeftPoint, TopLeftPoint) },
                                false, SnapSettings.fbne);

            if (constrain)
                SetFrontAngle(Math.Round(OpeningAngle.wdpf /
                    (Math.PI / 18)) * (Math.PI / 18));

            wdbs(TopLeftHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragBackCorner(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // Same scheme on the back edge. The distance is measured from FrontCorner, BackEdge
            // grows by twice the excess, and constrain rebuilds BackEdge through SetBackAngle with
            // FrontEdge held.
            Double dx = x - FrontCornerX;
            Double dy = y - FrontCornerY;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbkj(Direction.wdpe);
            // 2.Calculate distance moved
            Double distance = Math.Sqrt((dx * dx)
                + (dy * dy))
                * direction.wdpd;
            Double change = distance - BackEdge;
            BackEdge = BackEdge + 2 * change;
            BackEdge = BackEdge + 2 * GeometryHelper.mlbv(snapper,
                            new LineSegment[] { new LineSegment(FrontCornerPoint, BackCornerPoint) },
                                false, SnapSettings.fbne);
            if (constrain)
                SetBackAngle(Math.Round(OpeningAngle.wdpf /
                    (Math.PI / 18)) * (Math.PI / 18));

            wdbs(BackHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragFrontCorner(double x
            , double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // Mirror of DragBackCorner that measures from BackCorner.
            double dx = x - BackCornerX;
            double dy = y - BackCornerY;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbki(Direction.wdpe);
            // 2.Calculate distance moved
            double distance = Math.Sqrt((dx * dx) + (dy * dy))
                * direction.wdpd;
            double change = distance - BackEdge;
            BackEdge = BackEdge + 2 * change;
            BackEdge = BackEdge + 2 * GeometryHelper.mlbv(snapper,
                new LineSegment[] { new LineSegment(BackCornerPoint, FrontCornerPoint) },
                false, SnapSettings.fbne);

            if (constrain)
                SetBackAngle(Math.Round(OpeningAngle.wdpf /
                    (Math.PI / 18)) * (Math.PI / 18));
            wdbs(FrontHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragBackMid(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // The midpoint on the other side is saved so that side stays put. By the trapezoid
            // midsegment property, the distance between the two side midpoints equals the average
            // of the parallel edges, so the projected distance to the pointer becomes AverageEdge.
            PointF oppositeMidPoint = EdgeMidPoint;
            Double dy = y - FrontMidY;
            Double dx = x - FrontMidX;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbkj(Direction.wdpe);

            // Only pointer positions within 90 degrees of the expected direction resize the shape;
            // otherwise the shape is left as it is, but the change is still reported below.
            if (direction.wdpe > -90 && direction.wdpe < 90)
            {
                double distance = Math.Sqrt(dx * dx + dy * dy);
                AverageEdge = distance * direction.wdpd;

                // Restored after the resize because AverageEdge widens both sides around the axis,
                // which moves the held midpoint.
                EdgeMidPoint = oppositeMidPoint;
                AverageEdge += GeometryHelper.mlbv(snapper,
                    new LineSegment[] {
                        new LineSegment(TopLeftPoint, BottomLeftPoint),
                        new LineSegment(FrontCornerPoint, BackCornerPoint)},
                                false, SnapSettings.fbne);

                // Constrain scales Depth by the same factor as the average edge changed since the
                // drag began: InitialDepth 10 with starting edges 4 and 8 (average 6) and a new
                // average of 9 gives Depth 15. Otherwise the starting depth is restored.
                if (constrain)
                {
                    Depth = InitialDepth * 2
                        * AverageEdge / (InitialBackEdge + InitialFrontEdge);
                }
                else
                {
                    Depth = InitialDepth;
                }

                // Set again because the depth change has moved the midpoint once more.
                EdgeMidPoint = oppositeMidPoint;
            }

            wdbs(BackMidHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragFrontMid(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // Mirror of DragBackMid: BackMidPoint is held, and the pointer is measured from it.
            PointF oppositeMidPoint = BackMidPoint;
            Double dy = y - BackMidY;
            Double dx = x - BackMidX;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            direction.dbki(Direction.wdpe);

            if (direction.wdpe > -90 && direction.wdpe < 90)
            {
                Double distance = Math.Sqrt((dx * dx)
                    + (dy * dy));
                AverageEdge = distance * direction.wdpd;

                BackMidPoint = oppositeMidPoint;
                AverageEdge += GeometryHelper.mlbv(snapper,
                    new LineSegment[] {
                        new LineSegment(BottomLeftPoint, TopLeftPoint),
                        new LineSegment(BackCornerPoint, FrontCornerPoint) },
                                false, SnapSettings.fbne);

                if (constrain)
                {
                    Depth = InitialDepth * 2
                        * AverageEdge / (InitialBackEdge + InitialFrontEdge);
                }
                else
                {
                    Depth = InitialDepth;
                }

                BackMidPoint = oppositeMidPoint;
            }

            wdbs(FrontMidHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragBackCenter(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // yuwh is saved and restored around each Depth change, so that value stays fixed while
            // the back centre follows the pointer.
            PointF fixedPoint = yuwh;
            Double dy = y - LeftY;
            Double dx = x - LeftX;

            Direction direction = new Direction(dy, dx);
            direction.dbkj(yuwf);
            Double distance = Math.Sqrt((dx * dx) + (dy * dy));
            // Depth becomes the distance from the front-edge centre, scaled by direction.wdpd.
            Depth = distance * direction.wdpd;

            yuwh = fixedPoint;

            Depth = Depth + GeometryHelper.mlbv(snapper,
                new LineSegment[] { BackEdgeSegment },
                    SnapSettings.fbne);

            // Constrain scales both edges by the depth ratio since the drag began: InitialDepth 10
            // with edges 4 and 8 and a new depth of 15 gives 6 and 12. Without constrain the
            // starting edges are restored, so releasing the modifier mid-drag returns to them.
            if (constrain)
            {
                BackEdge = InitialBackEdge * DepthCopy / InitialDepth;
                FrontEdge = InitialFrontEdge * DepthCopy / InitialDepth;
            }
            else
            {
                BackEdge = InitialBackEdge;
                FrontEdge = InitialFrontEdge;
            }

            yuwh = fixedPoint;

            wdbs(BackCenterHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragFrontCenter(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            PointF fixedPoint = yuwi;
            Double dy = y - RightY;
            Double dx = x - RightX;

            // The differences are negated because the front centre is measured from the back
            // centre against the axis. Here yuwi is the value held fixed.
            Direction direction = new Direction(-dy, -dx);
            direction.dbkj(yuwf);
            Double distance = Math.Sqrt((dx * dx)
                + (dy * dy));
            Depth = distance * direction.wdpd;

            yuwi = fixedPoint;

            Depth = Depth + GeometryHelper.mlbv(snapper,
                new LineSegment[] { FrontEdgeSegment },
                    SnapSettings.fbne);

            if (constrain)
            {
                BackEdge = InitialBackEdge * DepthCopy / InitialDepth;
                FrontEdge = InitialFrontEdge * DepthCopy / InitialDepth;
            }
            else
            {
                BackEdge = InitialBackEdge;
                FrontEdge = InitialFrontEdge;
            }

            yuwi = fixedPoint;

            wdbs(FrontCenterHandle.ejas(),
                AudienceZoneChangedTypes.Size | changeTypes, stage);
        }

        private void DragPosition(Double x
            , Double y, bool constrain, GeometryHelper snapper
            , ProjectChangedStage stage, AudienceZoneChangedTypes changeTypes)
        {
            // The pivot first follows the pointer, then the snapper's result for CornerPoints and
            // EdgeSegments replaces the position.
            PivotX = x;
            PivotY = y;
            PointF snappedPosition = GeometryHelper.mlbv(yuwf, snapper,
                CornerPoints, EdgeSegments, SnapSettings.fbne);
            yuwf = snappedPosition;

            // Constrain locks the move relative to the pivot at drag start. The move's angle, in
            // units of π/4, is rounded: an odd result counts as diagonal, and both axes take the
            // larger offset with their own signs; an even result locks to the axis with the larger
            // offset. Example: a move of (5, 3) gives about 0.69 units, which rounds to 1, so the
            // pivot lands at (5, 5); a move of (5, 1) rounds to 0, Y snaps back, and the result is
            // (5, 0).
            if (constrain)
            {
                // Diagonal movement: keep the same offset on both axes
                if (Math.Round(Math.Atan2(PivotY - InitialPivotY,
                   PivotX - InitialPivotX) / (Math.PI / 4)) % 2 != 0)
                {
                    yuwg = InitialPivotY + Math.Sign(PivotY - InitialPivotY) *
                        Math.Max(Math.Abs(PivotY - InitialPivotY), Math.Abs(PivotX - InitialPivotX));

                    yuwf = InitialPivotX + Math.Sign(PivotX - InitialPivotX) *
                        Math.Max(Math.Abs(PivotY - InitialPivotY), Math.Abs(PivotX - InitialPivotX));
                }
                // Horizontal or vertical movement
                else
                {
                    if (Math.Abs(PivotX - InitialPivotX) > Math.Abs(PivotY - InitialPivotY))
                    {
                        PivotY = InitialPivotY;
                    } else
                    {
                        PivotX = InitialPivotX;
                    }
                }
            }

            wdbs(tftw.ejas(),
                AudienceZoneChangedTypes.Position | changeTypes, stage);
        }
        
        protected override void OnHandleDragged(object sender, double x, double y
            , bool constrain, GeometryHelper snapper)
        {
            // The last event is delivered as FinishedDragging before the snapshots and
            // StartDirection are reset, so the final Drag call still sees the starting values.
            OnChildChanged(sender, x, y, constrain, snapper, ProjectChangedStage.FinishedDragging);
            InitialDepth = double.NaN;
            InitialBackEdge = double.NaN;
            InitialFrontEdge = double.NaN;
            InitialPivotX = double.NaN;
            InitialPivotY = double.NaN;
            
            StartDirection = new Direction();
            
        }

        protected double GetPositionDepth(ShapeBounds bounds)
        {
            // Linear interpolation of the width at position ydlp from front to back: FrontEdge 4,
            // BackEdge 12, Depth 10 and ydlp 5 give 8.
            return FrontEdge + bounds.ydlp / 
                Depth * (BackEdge - FrontEdge);
        }

        protected double GetPositionEdge(ShapeBounds bounds)
        {
            // Same interpolation at position ydlr.
            return FrontEdge + bounds.ydlr /
                Depth * (BackEdge - FrontEdge);
        }

        internal override List<ControlHandle> CollectHandles()
        {
            // Appends the ten handles of this shape after those from the base, and CreateHandles
            // returns this list.
            List<ControlHandle> handles = base.CollectHandles();
            
            handles.Add(tftw);
            handles.Add(FrontCenterHandle);
            handles.Add(BackCenterHandle);
            handles.Add(FrontMidHandle);
            handles.Add(BackMidHandle);
            handles.Add(TopLeftHandle);
            handles.Add(BottomLeftHandle);
            handles.Add(FrontHandle);
            handles.Add(BackHandle);
            handles.Add(Rotator);

            return handles;
        }
        #region Helper

        private PointF GetFixedEdgePoint(
            PointF start, PointF end)
        {
            // Chooses the value to hold while Depth changes in FitToLine: yuwh for a rightward
            // drag, where the start fixes the front side, and yuwi otherwise.
            // RestoreFixedEdgePoint uses the same test, so the two must stay in step.
            return end.X > start.X
                ? yuwh : yuwi;
        }

        private PointF GetFixedCornerPoint(PointF start,
            PointF end)
        {
            // Picks the corner by drag quadrant, and RestoreFixedCornerPoint repeats the same two
            // tests so the saved corner is written back to the same corner. Example: a drag down
            // and right, with both end coordinates larger, holds FrontCornerPoint.
            if (end.Y > start.Y)
            {
                return end.X > start.X ? FrontCornerPoint : TopLeftPoint;
            }
            return end.X > start.X ? BackCornerPoint : BottomLeftPoint;
        }

        private void RestoreFixedEdgePoint(PointF start
            , PointF end, PointF point)
        {
            // Writes back to the same field that GetFixedEdgePoint read for this drag direction.
            if (end.X > start.X)
            {
                yuwh = point;
            }
            else
            {
                yuwi = point;
            }
        }

        private void RestoreFixedCornerPoint(PointF start
            , PointF end, PointF point)
        {
            // Each branch assigns a corner point, and the setters translate the shape so that
            // corner returns to its saved position.
            if (end.Y > start.Y)
            {
                if (end.X > start.X)
                {
                    FrontCornerPoint = point;
                }
                else
                {
                    TopLeftPoint = point;
                }
            }
            else if (end.X > start.X)
            {
                BackCornerPoint = point;
            }
            else
            {
                BottomLeftPoint = point;
            }
        }


        private double GetEdgeLengthAt(double position)
        {
            // Same interpolation as GetPositionDepth written as a weighted sum: position 0 gives
            // FrontEdge and position Depth gives BackEdge. Example: FrontEdge 4, BackEdge 12,
            // Depth 10 and position 5 give (20 + 60) / 10 = 8.
            return (FrontEdge * (Depth - position)
                + BackEdge * position) / Depth;
        }

        #endregion
        #endregion
        #endregion
        #endregion
    }

    #endregion
}
