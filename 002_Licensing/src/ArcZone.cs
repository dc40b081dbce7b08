using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using BRASATRA.Focus.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// An arced zone shaped as a circular sector around its center point.
    /// </summary>
    class ArcZone : AudienceZone
    {
        #region Properties
        internal DraggableHandle DepthHandle => depthHandle;
        #endregion

        #region Constructors

        public ArcZone()
        {
            // Default initializations.
            DragStartX = System.Double.NaN;
            DragStartY = System.Double.NaN;
            DragStartSweep = new global::Geometry.Angle2(true);
            DragStartOrientation = new global::Geometry.Angle2();
            this.DragStartDepth = System.Double.NaN;

            // Initialize defaults.
            InitializeDefaults();

            Anchor = new DraggableHandle(0, 0, RunState.Running, this, false);
            Anchor.DragEnded += (sender, x, y, shiftPressed, dirc) => ApplyResize(sender, x, y, shiftPressed, dirc);
            Anchor.Moved += (sender, x, y, shiftPressed, dirc, stage) => HandleDragMove(sender, x, y, shiftPressed, dirc, stage);

            EndHandle = new DraggableHandle(0, 0, RunState.Idle, this, false);
            EndHandle.DragEnded += (sender, x, y, shiftPressed, dirc) => ApplyResize(sender, x, y, shiftPressed, dirc);
            EndHandle.Moved += (sender, x, y, shiftPressed, dirc, stage) => HandleDragMove(sender, x, y, shiftPressed, dirc, stage);

            depthHandle = new DraggableHandle(RunState.Idle, this, false);
            depthHandle.DragEnded += (sender, x, y, shiftPressed, dirc) => ApplyResize(sender, x, y, shiftPressed, dirc);
            depthHandle.Moved += (sender, x, y, shiftPressed, dirc, stage) => HandleDragMove(sender, x, y, shiftPressed, dirc, stage);

            StartHandle = new DraggableHandle(RunState.Idle, this, false);
            StartHandle.DragEnded += (sender, x, y, shiftPressed, dirc) => ApplyResize(sender, x, y, shiftPressed, dirc);
            StartHandle.Moved += (sender, x, y, shiftPressed, dirc, stage) => HandleDragMove(sender, x, y, shiftPressed, dirc, stage);
        }

        /// <summary>
        /// Create an arc zone instance using the given parameters.
        /// </summary>
        /// <param name="x"> The x value to use
        /// </param>
        /// <param name="y"> The y value to use
        /// </param>
        /// <param name="depth"> The radius to use
        /// </param>
        /// <param name="orientation"> The orientation angle to use
        /// </param>
        /// <param name="sweepAngle"> The sweep angle
        /// </param>
        public ArcZone(double x, double y, double depth, global::Geometry.Angle2 orientation, global::Geometry.Angle2 sweepAngle)
            : this()
        {
            // Set the basic stuff first, followed by the lacking instance members.
            #region ++ Code ++

            // The base options MUST be set first, since some other values depend on them.
            Orientation = orientation;
            // SweepAngle and Scale come before BaseX and BaseY because the base-point setters read
            // both Orientation and Scale to place the center.
            SweepAngle = sweepAngle;
            Scale = depth;
            BaseX = x;
            BaseY = y;

            // This places the handles at the new geometry. Without it they stay where the default
            // constructor put them.
            GetHandles();

            #endregion
        }

        #endregion

        #region Overrides

        public override double Scale
        {
            get
            {
                return base.Scale;
            }

            set
            {
                // 0.5 is the smallest depth allowed, so the arc and the strips built from it never
                // collapse to a point.
                base.Scale = Math.Max(0.5, value);
            }
        }


        /// <summary>
        /// Gets or sets the sweep angle of the arc, limited to at least 5 degrees and at most the default angle.
        /// </summary>
        public virtual global::Geometry.Angle2 SweepAngle
        {
            get
            {
                // The getter clamps again as well as the setter, so a stored value above
                // DefaultAngle is never returned.
                if (sweepAngle.Degrees > DefaultAngle)
                {
                    sweepAngle.Degrees = DefaultAngle;
                }
                return sweepAngle;
            }

            set
            {
                value.Clamped = true;
                // The result always lies between 5° and DefaultAngle, whatever value is passed in.
                sweepAngle = new global::Geometry.Angle2(Math.Max(Math.Min(DefaultAngle, value.Degrees), 5.0));
                sweepAngle.Clamped = true;
            }
        }


        /// <summary>
        /// The base point lies halfway along the orientation ray at depth Scale. With center (0,0),
        /// Scale 50 and orientation 0°, BaseX is 25. The setter moves the center so that this
        /// relation holds, so Orientation and Scale must already have their final values before it
        /// is used.
        /// </summary>
        protected override double BaseX
        {
            get => PositionX + Scale / 2 * Orientation.Cosine;
            set => PositionX = value - Scale / 2 * Orientation.Cosine;
        }

        protected override double BaseY
        {
            get => PositionY + Scale / 2 * Orientation.Sine;
            set => PositionY = value - Scale / 2 * Orientation.Sine;
        }

        /// <summary>Gets or sets the x value of the end of side A.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double StartPointX
        {
            get => PositionX + Scale * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
            set
            {
                // Setting a corner point translates the whole zone by the difference. Depth, sweep
                // and orientation are kept, so the getter returns exactly the value that was set.
                double valueDiff = value - StartPointX;
                PositionX += valueDiff;
            }
        }

        /// <summary>Gets or sets the y value of the end of side A.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double StartPointY
        {
            get => PositionY + Scale * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
            set
            {
                double valueDiff = value - StartPointY;
                PositionY += valueDiff;
            }
        }

        /// <summary>Gets or sets the x value of the end of side B.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double EndPointX
        {
            get => PositionX + Scale * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
            set
            {
                double valueDiff = value - EndPointX;
                PositionX += valueDiff;
            }
        }

        /// <summary>Gets or sets the y value of the end of side B.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double EndPointY
        {
            get => PositionY + Scale * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
            set
            {
                double valueDiff = value - EndPointY;
                PositionY += valueDiff;
            }
        }

        /// <summary>Gets or sets the x value of the midpoint.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double OrientationHandleX
        {
            get => PositionX + Scale * Orientation.Cosine;
            set
            {
                double valueDiff = value - OrientationHandleX;
                PositionX += valueDiff;
            }
        }

        /// <summary>Gets or sets the y value of the midpoint.</summary>
        /// <return>A double floating-point number.</return>
        public virtual double OrientationHandleY
        {
            get => PositionY + Scale * Orientation.Sine;
            set
            {
                double valueDiff = value - OrientationHandleY;
                PositionY += valueDiff;
            }
        }

        /// <summary>Gets or sets the location of the end of side A in a cartesian coordinate system.</summary>
        /// <return>A PointF object.</return>
        public System.Drawing.PointF StartPoint
        {
            get => new PointF((float)StartPointX, (float)StartPointY);
            set
            {
                StartPointX = value.X;
                StartPointY = value.Y;
            }
        }

        /// <summary>Gets or sets the location of the end of side B in a cartesian coordinate system.</summary>
        /// <return>A PointF object.</return>
        public System.Drawing.PointF EndPoint
        {
            get => new PointF((float)EndPointX, (float)EndPointY);
            set
            {
                EndPointX = value.X;
                EndPointY = value.Y;
            }
        }

        /// <summary>Gets or sets the location of the midpoint in a cartesian coordinate system.</summary>
        /// <return>A PointF object.</return>
        public System.Drawing.PointF OrientationPoint
        {
            get => new PointF((float)OrientationHandleX, (float)OrientationHandleY);
            set
            {
                OrientationHandleX = value.X;
                OrientationHandleY = value.Y;
            }
        }

        /// <summary>Gets the x value of the start point in a cartesian coordinate system.</summary>
        /// <return>A double floating-point value.</return>
        public override double Width
        {
            get => PositionX;
            set => PositionX = value;
        }

        /// <summary>Gets the y value of the start point in a cartesian coordinate system.</summary>
        /// <return>A double floating-point value.</return>
        public override double Height
        {
            get => PositionY;
            set => PositionY = value;
        }

        /// <summary>
        /// Gets x value of the the position of the radius handle in a cartesian coordinate system.
        /// </summary>
        public override double Angle2
        {
            get => PositionX; set => PositionX = value;
        }

        /// <summary>
        /// Gets y value of the the position of the radius handle in a cartesian coordinate system.
        /// </summary>
        public override double Opacity
        {
            get => PositionY; set => PositionY = value;
        }

        /// <summary>
        /// Gets x value of the the position of the depth handle in a cartesian coordinate system.
        /// </summary>
        public override double Margin
        {
            get => PositionX; set => PositionX = value;
        }

        /// <summary>
        /// Gets y value of the the position of the depth handle in a cartesian coordinate system.
        /// </summary>
        public override double Padding
        {
            get => PositionY; set => PositionY = value;
        }

        /// <summary>Gets x value of the the position of the A-Side handle in a cartesian coordinate system.</summary>
        public override double Stroke
        {
            get => StartPointX; set => StartPointX = value;
        }

        /// <summary>Gets y value of the the position of the A-Side handle in a cartesian coordinate system.</summary>
        public override double Tilt
        {
            get => StartPointY; set => StartPointY = value;
        }

        /// <summary>Gets x value of the the position of the B-Side handle in a cartesian coordinate system.</summary>
        public override double Depth
        {
            get => EndPointX; set => EndPointX = value;
        }

        /// <summary>Gets y value of the the position of the B-Side handle in a cartesian coordinate system.</summary>
        public override double Weight
        {
            get => EndPointY; set => EndPointY = value;
        }

        /// <summary>Gets x value of the the position of the sweepAngle / midpoint handle in a cartesian coordinate system.</summary>
        public override double Width2
        {
            // This is the same point as OrientationHandleX: the middle of the arc at full depth.
            get => PositionX + Scale * Orientation.Cosine;
            protected set => PositionX += value - Width2;
        }

        /// <summary>Gets y value of the the position of the sweepAngle / midpoint handle in a cartesian coordinate system.</summary>
        public override double Height2
        {
            get => PositionY + Scale * Orientation.Sine; protected set => PositionY += value - Height2;
        }

        public virtual Persistence2.Segment StartAnchor => new Persistence2.Segment(OffsetPoint, StartPoint);

        public virtual Persistence2.Segment EndAnchor => new Persistence2.Segment(OffsetPoint, EndPoint);

        public virtual Persistence2.Segment OrientationAnchor => new Persistence2.Segment(OffsetPoint, OrientationPoint);

        public virtual System.Drawing.PointF[] ArcPoints => new PointF[] { OffsetPoint, StartPoint, EndPoint };

        protected override Persistence2.Segment[] Handles => new Persistence2.Segment[] { StartAnchor, EndAnchor, OrientationAnchor };

        /// <summary>
        /// Gets or sets the additional start offset for this zone shape.
        /// </summary>
        public virtual double DepthOffset
        {
            get => 0;
            set { }
        }

        protected double DragStartX { get => dragStartX; set => dragStartX = value; }

        protected double DragStartY { get => dragStartY; set => dragStartY = value; }

        protected global::Geometry.Angle2 DragStartSweep { get => dragStartSweep; set => dragStartSweep = value; }

        protected global::Geometry.Angle2 DragStartOrientation { get => dragStartOrientation; set => dragStartOrientation = value; }

        protected double DragStartDepth { get => dragStartDepth; set => dragStartDepth = value; }

        internal DraggableHandle EndHandle { get => endHandle; private set => endHandle = value; }

        internal DraggableHandle StartHandle { get => startHandle; private set => startHandle = value; }
        #endregion

        public override System.Collections.Generic.ICollection<CurveSegment> BuildRenderItems(IShapeModel shape)
        {
            // 0. Preparations ---------------------------------------------------------------
            //
            // The additional start offset of the zone.
            double offset = DepthOffset;

            // 1. Set the profile points of the zone: its front and its rear edge.
            var profile = new System.Collections.Generic.List<Point2D>();
            profile.Add(new Point2D(offset + shape.StartDistance, shape.StartHeight));
            profile.Add(new Point2D(offset + shape.EndDistance, shape.EndHeight));

            // 2. Sweep the profile along the arc.
            double sweepRadians = SweepAngle.Radians;

            // Calculate the number of samples.
            int sampleCount = (int)Math.Ceiling(sweepRadians / 0.015707963267948967);

            // Calculate the sample distance.
            double incPerSample = sweepRadians / sampleCount;

            // Set the blocks.
            var output = new System.Collections.Generic.List<CurveSegment>(sampleCount);
            for (int i = 0; i < sampleCount; i++)
            {
                // The start and end angle of this sample.
                var angles = new System.Collections.Generic.List<double>();
                angles.Add(-sweepRadians / 2 + i * incPerSample);
                angles.Add(-sweepRadians / 2 + (i + 1) * incPerSample);

                // Query the point set for this iteration.
                var points = from point in profile
                             from angle in angles
                             let x = point[0] * Math.Cos(angle) - offset
                             let y = point[0] * Math.Sin(angle)
                             select new Point3D(x, y, point[1]);

                // Create and add the new point set.
                output.Add(new CurveSegment(points.Skip(1).Take(3)));

                // Create triangle if neccessary.
                if (profile[0][0] > 0)
                {
                    output.Add(new CurveSegment(points.Take(3)));
                }
            }

            return output;
        }

        /// <summary>
        /// This name identifies the zone type when it is saved.
        /// </summary>
        public override string GetTypeName() => "Arc";

        public override object SaveState()
        {
            // The angles are cloned so that the saved copy does not share Angle2 instances with
            // this zone.
            var zone = new ArcZone(BaseX, BaseY, Scale, Orientation.Copy(), SweepAngle.Copy());

            Geometry.Transform2(zone);

            return zone;
        }

        public Persistence2.PropertyStore ExportProperties()
        {
            var properties = new Persistence2.PropertyStore();
            string group = "Properties";
            properties.SetValue($"{group}.Depth", Scale);
            properties.SetValue($"{group}.SweepAngle", SweepAngle.Degrees);
            properties.SetValue($"{group}.Orientation", Orientation.Degrees);
            properties.SetValue($"{group}.X", PositionX);
            properties.SetValue($"{group}.Y", PositionY);
            properties.SetValue($"{group}.Label", Label);

            // Add a mapping from the property names onto their described counterparts.
            group = "Labels";
            properties.SetValue($"{group}.Depth", "Depth");
            properties.SetValue($"{group}.SweepAngle", "SweepAngle");
            properties.SetValue($"{group}.Orientation", "Orientation");
            properties.SetValue($"{group}.X", "X");
            properties.SetValue($"{group}.Y", "Y");
            properties.SetValue($"{group}.Label", "Label");

            // Add a mapping from the property names onto their units.
            group = "Units";
            properties.SetValue($"{group}.Depth", "m");
            properties.SetValue($"{group}.SweepAngle", "degree");
            properties.SetValue($"{group}.Orientation", "degree");
            properties.SetValue($"{group}.X", "m");
            properties.SetValue($"{group}.Y", "m");
            properties.SetValue($"{group}.Label", "");

            return properties;
        }


        public override List<DraggableHandle> GetHandles()
        {
            // The handle list is built before the handles are synchronized, so the same handle
            // objects get their new positions.
            var result = GetDragHandles();
            SyncDragHandle();
            return result;
        }

        public override GraphicsPath BuildPath()
        {
            var result = new GraphicsPath();
            // The outline starts with side A from the base point. AddArc then continues from the
            // side-A end, and CloseFigure draws side B back to the start.
            result.AddLine(OffsetPoint, new System.Drawing.PointF((float)Stroke, (float)Tilt));
            // AddArc takes the circle's bounding square, a start angle and a sweep, all in
            // degrees. The start angle is the side-A direction.
            result.AddArc((float)(PositionX - base.Scale), (float)(PositionY - base.Scale), 2 * (float)base.Scale, 2 * (float)base.Scale,
                (float)Orientation.Degrees - (float)sweepAngle.Degrees / 2, (float)sweepAngle.Degrees);
            result.CloseFigure();

            return result;
        }


        public override List<GraphicsPath> BuildPaths(double offsetX_p, double offsetY_p, global::Geometry.Angle2 orientationOffset_p)
        {
            // The arc intersections are collected first, then the crossings with the two straight
            // sides are added.
            var intersections = global::Licensing.Geometry.CircleLineIntersections(offsetX_p, offsetY_p, orientationOffset_p, PositionX, PositionY, Scale, new global::Geometry.Angle2(Orientation.Degrees - SweepAngle.Degrees / 2), SweepAngle);

            var tempA = global::Licensing.Geometry.IntersectSegmentLine(offsetX_p, offsetY_p, orientationOffset_p, PositionX, PositionY, StartPointX, StartPointY);
            if (!float.IsNaN(tempA.X) && !float.IsNaN(tempA.Y))
            {
                intersections.Add(tempA);
            }

            var tempB = global::Licensing.Geometry.IntersectSegmentLine(offsetX_p, offsetY_p, orientationOffset_p, PositionX, PositionY, EndPointX, EndPointY);
            if (!float.IsNaN(tempB.X) && !float.IsNaN(tempB.Y))
            {
                // A side-B crossing within 0.001 of the side-A crossing is treated as the same
                // point, namely the shared base corner. It is skipped so that the corner is not
                // counted twice.
                if (intersections.Count == 0 || float.IsNaN(tempA.X) || float.IsNaN(tempA.Y) || (Math.Abs(tempA.X - tempB.X) > 0.001f || Math.Abs(tempA.Y - tempB.Y) > 0.001f))
                {
                    intersections.Add(tempB);
                }
            }

            // Check if there are intersections at all
            var resultValues = new List<GraphicsPath>();
            if (intersections.Count == 0)
            {
                return resultValues;
            }

            // If the number of intersections is odd, add the last one once again: this routine works on PAIRS of points.
            if (intersections.Count % 2 > 0)
            {
                intersections.Add(intersections[intersections.Count - 1]);
            }

            // Sort the points.
            intersections.Sort(global::Geometry.GeometryMath.ComparePoints);

            // Create GraphicsPaths from intersection point pairs
            for (int indxI = 0; indxI < intersections.Count; indxI += 2)
            {
                var grp = new GraphicsPath();

                // Convert point data into virtual space.
                var point2D = global::Licensing.Geometry.ProjectPointOnAxis(intersections[indxI].X, intersections[indxI].Y, 0, offsetX_p, offsetY_p, orientationOffset_p);
                var pointBPoint2D = global::Licensing.Geometry.ProjectPointOnAxis(intersections[indxI + 1].X, intersections[indxI + 1].Y, 0, offsetX_p, offsetY_p, orientationOffset_p);

                // ... and create the line between the current point and the next one.
                grp.AddLine(point2D.X, point2D.Y, pointBPoint2D.X, pointBPoint2D.Y);
                resultValues.Add(grp);
            }

            return resultValues;
        }

        protected override void ReadProfile(Persistence2.IValueStore store, string prefix)
        {
            // The depth is saved and loaded under the key "Radius", not "Depth". This key differs
            // from the one used in ExportProperties.
            base.Scale = store.GetValue($"{prefix}.Radius", Scale);
            SweepAngle = new global::Geometry.Angle2(store.GetValue($"{prefix}.SweepAngle", SweepAngle.Degrees));
        }

        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            base.WriteState(store, prefix);
            store.SetValue($"{prefix}.Radius", Scale);
            store.SetValue($"{prefix}.SweepAngle", SweepAngle.Degrees);
        }

        protected override void InitializeDefaults()
        {
            base.InitializeDefaults();

            // SweepAngle is set before Scale. Neither setter depends on the other.
            SweepAngle = new global::Geometry.Angle2(DefaultAngle);
            Scale = 50.0;
        }

        public override void ApplyDrag(System.Drawing.PointF points_p, System.Drawing.PointF pointsB_p, PointConstraint constraint_p, bool stepVals_p)
        {
            Width = points_p.X;
            Height = points_p.Y;

            double a = pointsB_p.X - points_p.X;
            double o = pointsB_p.Y - points_p.Y;

            // The length of the drag vector from the first to the second point.
            Thickness = System.Math.Sqrt(a * a + o * o);

            // Calculate orientation
            Orientation = new global::Geometry.Angle2(o, a);
            Orientation.Add(PointConstraint.MeasureVector(constraint_p, Handles, Alignment2.Left));

            // Calculate depth
            Scale = Scale + PointConstraint.EvaluateFlagged(constraint_p, new Persistence2.Segment[] { StartAnchor, EndAnchor, OrientationAnchor }, true, Alignment2.Left);
        }

        public override double GetAreaScale(IShapeModel shape)
        {
            // The GetArea members return the x or y coordinate of the zone's corners at the
            // shape's inner or outer distance: side A, side B, or the midline.
            return PositionX + shape.StartDistance * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
        }

        public override double GetAreaWidth(IShapeModel shape)
        {
            return PositionY + shape.StartDistance * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
        }

        public override double GetAreaHeight(IShapeModel shape)
        {
            return PositionX + shape.StartDistance * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
        }

        public override double GetAreaRotation(IShapeModel shape)
        {
            return PositionY + shape.StartDistance * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
        }

        public override double GetAreaOffsetX(IShapeModel shape)
        {
            return PositionX + shape.EndDistance * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2);
        }

        public override double GetAreaOffsetY(IShapeModel shape)
        {
            return PositionY + shape.EndDistance * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2);
        }

        public override double GetAreaWeight(IShapeModel shape)
        {
            return PositionX + shape.EndDistance * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2);
        }

        public override double GetAreaDepth(IShapeModel shape)
        {
            return PositionY + shape.EndDistance * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2);
        }

        public override double GetAreaMargin(IShapeModel shape)
        {
            return PositionX + shape.StartDistance * Orientation.Cosine;
        }

        public override double GetAreaPadding(IShapeModel shape)
        {
            return PositionY + shape.StartDistance * Orientation.Sine;
        }

        public override double GetAreaStroke(IShapeModel shape)
        {
            return PositionX + shape.EndDistance * Orientation.Cosine;
        }

        public override double GetAreaTilt(IShapeModel shape)
        {
            return PositionY + shape.EndDistance * Orientation.Sine;
        }

        protected override void SyncDragHandle()
        {
            base.SyncDragHandle();

            // 1. ANCHOR HANDLE
            //
            // Set the anchor handle to the base point.
            Anchor.X = BaseX;
            Anchor.Y = BaseY;
            Anchor.snapEnabled = false;

            // 2. START HANDLE
            //
            // Set the start handle to the end of side A, pointing away from the arc.
            StartHandle.X = StartPointX;
            StartHandle.Y = StartPointY;
            StartHandle.angleSnap = true;
            // Rotating by −90° from side A, and +90° from side B below, makes the two side handles
            // point outward and away from each other.
            StartHandle.Rotation.Degrees = Orientation.Degrees - SweepAngle.Degrees / 2 - 90;


            // 3. END HANDLE
            //
            // ... works same as above, only at the end of side B with negated direction.
            EndHandle.X = EndPointX;
            EndHandle.Y = EndPointY;
            EndHandle.angleSnap = true;
            EndHandle.Rotation.Degrees = Orientation.Degrees + SweepAngle.Degrees / 2 + 90;

            // 4. HANDLE DEPTH
            //
            // Set the depth handle to the midpoint of the arc, pointing along the orientation.
            depthHandle.X = OrientationHandleX;
            depthHandle.Y = OrientationHandleY;
            depthHandle.angleSnap = true;
            // The depth handle points along the midline, so dragging it changes only the depth.
            depthHandle.Rotation.Degrees = Orientation.Degrees;
        }

        protected override void HandleDragMove(object sender, double x, double y, bool shiftPressed, PointConstraint constraint, ProjectChangedStage stage)
        {
            // Get the type of change this mouse event mode refers to.
            AudienceZoneChangedTypes modeDifference = stage == ProjectChangedStage.FinishedDragging ? default(AudienceZoneChangedTypes) : AudienceZoneChangedTypes.ChangeInProgress;

            // Adapt only in the case a handle was picked.
            if (sender is object)
            {
                // 1. Save Dragging data if this is a new dragging.
                #region ++ Code ++

                if (Layer is null)
                {
                    Layer = Geometry.Transform(this);
                }

                if (double.IsNaN(DragStartX))
                {
                    DragStartX = PositionX;
                }
                if (double.IsNaN(DragStartY))
                {
                    DragStartY = PositionY;
                }

                if (DragStartSweep.IsEmpty)
                {
                    DragStartSweep = SweepAngle.Copy();
                }

                if (DragStartOrientation.IsEmpty)
                {
                    DragStartOrientation = Orientation.Copy();
                }

                if (double.IsNaN(DragStartDepth))
                {
                    DragStartDepth = Scale;
                }

                #endregion

                // 2. Process the event.
                #region ++ Code ++

                if (sender == Anchor)
                {
                    BaseX = x;
                    BaseY = y;

                    ReceptorPosition = PointConstraint.ApplySnap(ReceptorPosition, constraint, ArcPoints, Handles, Alignment2.Left);

                    // Restrict the movement to horizontal, vertical or diagonal steps if requested.
                    if (shiftPressed)
                    {
                        // Dividing the drag direction by 45° and rounding gives the nearest
                        // octant. An odd octant is a diagonal. For example, dx = 10 and dy = 8
                        // give 38.7°, which becomes 0.86 and rounds to 1, so the move becomes
                        // diagonal.
                        if (Math.Round(Math.Atan2(PositionY - DragStartY, PositionX - DragStartX) / (Math.PI / 4)) % 2d != 0)
                        {
                            // ... Find the mininum diagonal step and use the corresponding decart step lengths.
                            PositionY = DragStartY + Math.Sign(PositionY - DragStartY) * Math.Max(Math.Abs(PositionY - DragStartY), Math.Abs(PositionX - DragStartX));
                            PositionX = DragStartX + Math.Sign(PositionX - DragStartX) * Math.Max(Math.Abs(PositionY - DragStartY), Math.Abs(PositionX - DragStartX));
                        }
                        // If X change is larger, just fix the Y value
                        else if (Math.Abs(PositionX - DragStartX) > Math.Abs(PositionY - DragStartY))
                        {
                            PositionY = DragStartY;
                        }
                        // If Y change is larger, just fix the X value
                        else
                        {
                            PositionX = DragStartX;
                        }
                    }

                    NotifyChanged(Anchor.ResolveTag(), AudienceZoneChangedTypes.Position | modeDifference, stage);
                }
                else if (sender == EndHandle)
                {
                    // This is the mouse direction as seen from the arc center, not from the base
                    // point.
                    var aOffset = new global::Geometry.Angle2(y - PositionY, x - PositionX);

                    if (shiftPressed)
                    {
                        aOffset.Degrees = Math.Round(aOffset.Degrees / 15d) * 15d;
                    }

                    // This is how far the mouse lies past side B. It is added to the sweep, so
                    // side B follows the mouse.
                    var tempAngle = new global::Geometry.Angle2(aOffset.Degrees - Orientation.Degrees - SweepAngle.Degrees / 2d, true);

                    // Save the old sweep angle.
                    var oldSweepAngle = SweepAngle.Copy();

                    // Adapt the sweep angle.
                    SweepAngle.Add(tempAngle);
                    SweepAngle = SweepAngle;

                    // Handle the resulting error in the orientaion angle. Transfer the half of it to the orientation.
                    Orientation.Degrees -= (oldSweepAngle.Degrees - SweepAngle.Degrees) / 2;
                    // The reference is reset so that the second correction below only accounts for
                    // the snap step.
                    oldSweepAngle.Degrees = SweepAngle.Degrees;

                    // Map the mouse point onto an angle that is divisible by the default scale.
                    if (!shiftPressed)
                    {
                        SweepAngle.Add(PointConstraint.MeasureVector(constraint, new Persistence2.Segment[] { EndAnchor }, Alignment2.Left));
                        SweepAngle = SweepAngle;
                    }

                    // Handle the resulting error in the orientaion angle. Transfer the half of it to the orientation.
                    Orientation.Degrees -= (oldSweepAngle.Degrees - SweepAngle.Degrees) / 2;

                    NotifyChanged(EndHandle.ResolveTag(), AudienceZoneChangedTypes.Size | modeDifference, stage);
                    RaiseFlags(AudienceZone.ZoneChangeFlags.WidthChanged);
                }
                else if (sender == StartHandle)
                {
                    var aOffset = new global::Geometry.Angle2(y - PositionY, x - PositionX);

                    if (shiftPressed)
                    {
                        aOffset.Degrees = Math.Round(aOffset.Degrees / 15d) * 15d;
                    }

                    // This is how far the mouse lies before side A. It is subtracted from the
                    // sweep, so the sweep grows when side A moves outward.
                    var tempAngle = new global::Geometry.Angle2(aOffset.Degrees - Orientation.Degrees + SweepAngle.Degrees / 2d);

                    // Save the old sweep angle.
                    var oldSweepAngle = SweepAngle.Copy();

                    // Adapt the sweep angle.
                    SweepAngle.Subtract(tempAngle);
                    SweepAngle = SweepAngle;

                    // Handle the resulting error in the orientaion angle. Transfer the half of it to the orientation.
                    Orientation.Degrees += (oldSweepAngle.Degrees - SweepAngle.Degrees) / 2d;
                    oldSweepAngle.Degrees = SweepAngle.Degrees;

                    // Map the mouse point onto an angle that is divisible by the default scale.
                    if (!shiftPressed)
                    {
                        SweepAngle.Subtract(PointConstraint.MeasureVector(constraint, new Persistence2.Segment[] { StartAnchor }, Alignment2.Left));
                        SweepAngle = SweepAngle;
                    }

                    // Handle the resulting error in the orientaion angle. Transfer the half of it to the orientation.
                    Orientation.Degrees += (oldSweepAngle.Degrees - SweepAngle.Degrees) / 2;

                    NotifyChanged(StartHandle.ResolveTag(), AudienceZoneChangedTypes.Size | modeDifference, stage);
                    RaiseFlags(AudienceZone.ZoneChangeFlags.WidthChanged);
                }
                else if (sender == depthHandle)
                {
                    // The depth is the mouse distance from the arc center. Scale is clamped to at
                    // least 0.5.
                    Scale = Math.Sqrt((x - PositionX) * (x - PositionX) + (y - PositionY) * (y - PositionY));
                    Scale = Scale + PointConstraint.EvaluateFlagged(constraint, new Persistence2.Segment[] { StartAnchor, EndAnchor, OrientationAnchor }, true, Alignment2.Left);

                    if (this is AnnulusSector c)
                    {
                        // NaN marks the start of a drag. The inner radius is captured once, so
                        // every move of the same drag is measured against the same value.
                        if (double.IsNaN(c.BaseInnerRadius))
                        {
                            c.BaseInnerRadius = DepthOffset;
                        }

                        // With Shift held, the inner radius moves by the same amount as the outer
                        // one, in the opposite direction from the depth change. Releasing Shift
                        // restores the captured inner radius.
                        if (shiftPressed)
                        {
                            DepthOffset = c.BaseInnerRadius + (DragStartDepth - Scale);
                        }
                        else
                        {
                            DepthOffset = c.BaseInnerRadius;
                        }
                    }

                    NotifyChanged(depthHandle.ResolveTag(), AudienceZoneChangedTypes.Size | modeDifference, stage);
                }
                else
                {
                    base.HandleDragMove(sender, x, y, shiftPressed, constraint, stage);
                }

                #endregion
            }
        }

        protected override void ApplyResize(object sender, double x, double y, bool shiftPressed, PointConstraint constraint)
        {
            // A drag-start value that is still NaN means that no move was ever handled. In that
            // case nothing is replayed and only the reset below runs.
            if (!double.IsNaN(DragStartX))
            {
                {
                    // The final position is applied as a normal drag step, then committed, then
                    // sent again as the finished stage, so that listeners see the last geometry
                    // before the end notification.
                    HandleDragMove(sender, x, y, shiftPressed, constraint, ProjectChangedStage.Drag);
                    Geometry.UpdateVisibility(this, false);
                    HandleDragMove(sender, x, y, shiftPressed, constraint, ProjectChangedStage.FinishedDragging);
                }
            }

            // Resetting the drag-start values to their markers makes the next drag capture fresh
            // values. Leaving any of them set would make the next drag measure against the old
            // start.
            Layer = null;
            DragStartX = System.Double.NaN;
            DragStartY = System.Double.NaN;
            this.DragStartDepth = System.Double.NaN;
            DragStartSweep = new global::Geometry.Angle2();
            DragStartOrientation = new global::Geometry.Angle2();

            if (this is AnnulusSector)
            {
                ((AnnulusSector)this).BaseInnerRadius = System.Double.NaN;
            }
        }

        internal override System.Collections.Generic.List<DraggableHandle> GetDragHandles()
        {
            var handles = base.GetDragHandles();

            // The handles are added after the base handles in a fixed order.
            handles.Add(Anchor);
            handles.Add(EndHandle);
            handles.Add(depthHandle);
            handles.Add(StartHandle);

            return handles;
        }
        #region Fields
        private readonly DraggableHandle depthHandle;

        double dragStartX;
        double dragStartY;

        global::Geometry.Angle2 sweepAngle;

        global::Geometry.Angle2 dragStartSweep;
        global::Geometry.Angle2 dragStartOrientation;
        double dragStartDepth;

        private DraggableHandle endHandle;
        private DraggableHandle startHandle;
        #endregion

    }
}
