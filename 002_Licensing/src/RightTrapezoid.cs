using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Persistence2;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using BRASATRA.Focus.Model;

namespace Licensing
{
	/// <summary>
	/// Right trapezoid whose right-angled side is chosen by rightAngleLeft; most corner and handle
	/// accessors switch on that flag, so flipping it changes which corners are fixed and which
	/// slope.
	/// </summary>
	internal class RightTrapezoid : TrapezoidShape
	{
		private bool rightAngleLeft;

		public RightTrapezoid() : base()
		{}

        public RightTrapezoid(double x, double y, double scale, double frontEdge, double backEdge, bool rightAngleLeft, Angle2 orientation) : this()
		{
            Orientation = orientation;
            Scale = scale;
            FrontEdge = frontEdge;
            BackEdge = backEdge;
            this.rightAngleLeft = rightAngleLeft;
            PositionX = x;
            PositionY = y;
		}

		public bool RightAngleLeft
		{
			get
			{ return rightAngleLeft; }
			set
			{
				PointF position = ReceptorPosition;
				rightAngleLeft = value;
				ReceptorPosition = position;
			}
		}

		// Protected
        /// <summary>
        ///   Gets the X of the coordinate origin.
        /// </summary>
        /// <value> The  OriginX. </value>
		protected override double BaseX
        {
            get
            {
				// The origin is shifted off the centre by the inset along the orientation axis;
				// Math.Sign(FrontEdge) gives a negative front edge the opposite shift.
				if (rightAngleLeft)
					return CenterX - DirectionSign*Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
				return BackCenterX - DirectionSign * Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        ///   Gets the Z of the coordinate origin.
        /// </summary>
        /// <value> The Z of the coordinate origin. </value>
		protected override double BaseY
        {
            get
            {
				if (rightAngleLeft)
					return CenterY + DirectionSign*Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
				return BackCenterY + DirectionSign * Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
            }
        }

		// Public
        /// <summary>
        ///   Gets the X of the upper left corner (s_left, s_top) in geometry coordinate system.
        /// </summary>
        /// <value> The X of the upper left corner (s_left, s_top). </value>
		public override double Width
        {
            get
            {
				// When rightAngleLeft is set, the left X comes from Angle2, which then resolves to
				// LeftWall; otherwise it comes from Margin, which resolves to LeftWall too. Both
				// go through the inset correction.
				if (rightAngleLeft)
					return Angle2 - DirectionSign * Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
				return Margin - DirectionSign * Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        ///   Gets the Z of the upper left corner (s_left, s_top) in geometry coordinate system.
        /// </summary>
        /// <value> The Z of the upper left corner (s_left, s_top). </value>
		public override double Height
        {
            get
            {
				if (rightAngleLeft)
					return Opacity + DirectionSign*Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
				return Padding + DirectionSign * Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        ///   Gets the X of the bottom right corner (s_right, s_bottom) in geometry coordinate system.
        /// </summary>
        /// <value> The X of the bottom right corner (s_right, s_bottom). </value>
		public override double Width2
        {
            get
            {
				if (rightAngleLeft)
					return Stroke - DirectionSign*Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
				return Depth - DirectionSign * Orientation.Sine * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        ///   Gets the Z of the bottom right corner (s_right, s_bottom) in geometry coordinate system.
        /// </summary>
        /// <value> The Z of the bottom right corner (s_right, s_bottom). </value>
		public override double Height2
        {
            get
            {
				if (rightAngleLeft)
					return Tilt + DirectionSign*Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
				return Weight + DirectionSign * Orientation.Cosine * Math.Sign(FrontEdge) * GetInset();
            }
        }

        /// <summary>
        ///   Gets or sets the position of the left wall.
        /// </summary>
        /// <value> The position of the left wall. </value>
		public double LeftWall
        {
            get => base.Width;
            set
            {
				// Only the difference is applied, so setting a wall moves the whole zone and never
				// changes its size.
				double delta = value - LeftWall;

				PositionX += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the position of the front wall.
        /// </summary>
        /// <value>
        ///     The position of the front wall.
        /// </value>
		public double FrontWall
        {
            get => base.Height;
            set
            {
				double delta = value - FrontWall;

				PositionY += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the position of the right wall.
        /// </summary>
        /// <value>
        ///     The position of the right wall.
        /// </value>
		public double RightWall
        {
            get => base.Width2;
            set
            {
				double delta = value - RightWall;

				PositionX += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the position of the back wall.
        /// </summary>
        /// <value>
        ///     The position of the back wall.
        /// </value>
		public double BackWall
        {
            get => base.Height2;
            set
            {
				double delta = value - BackWall;

				PositionY += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the X of the corner at the end of the front edge.
        /// </summary>
		public double CornerX
        {
            get
            {
				// The front corner lies FrontEdge away from the left wall along the orientation
				// axis; DirectionSign reverses that direction when the right angle is on the
				// right.
				return LeftWall - DirectionSign*Orientation.Sine * FrontEdge;
            }
            set
            {
				double delta = value - CornerX;

				PositionX += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the Z of the corner at the end of the front edge.
        /// </summary>
		public double CornerY
        {
            get
            {
				return FrontWall + DirectionSign*Orientation.Cosine * FrontEdge;
            }
            set
            {
				double delta = value - CornerY;

				PositionY += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the X of the corner at the end of the back edge.
        /// </summary>
		public double CornerX2
        {
            get
            {
				return RightWall - DirectionSign*Orientation.Sine * BackEdge;
            }
            set
            {
				double delta = value - CornerX2;

				PositionX += delta;
            }
        }

        /// <summary>
        ///     Gets or sets the Z of the corner at the end of the back edge.
        /// </summary>
		public double CornerY2
        {
            get
            {
				return BackWall + DirectionSign*Orientation.Cosine * BackEdge;
            }
            set
            {
				double delta = value - CornerY2;

				PositionY += delta;
            }
        }

        public override double Angle2
        {
			get
			{
				// Angle2, Opacity, Stroke and Tilt are paired with Margin, Padding, Depth and
				// Weight: each pair returns the wall value on one side of the flag and the corner
				// value on the other, so together they always cover both the wall and the corner.
				if(!rightAngleLeft)
					return CornerX;
				return LeftWall;
			}
			set
			{
				if(rightAngleLeft)
					LeftWall = value;
				else
					CornerX = value;
			}
        }

		public override double Opacity
		{
			get
			{
				if(!rightAngleLeft)
					return CornerY;
				return FrontWall;
			}
			set
			{
				if(rightAngleLeft)
					FrontWall = value;
				else
					CornerY = value;
			}
		}

		public override double Stroke
		{
			get
			{
				if(!rightAngleLeft)
					return CornerX2;
				return RightWall;
			}
			set
			{
				if(rightAngleLeft)
					RightWall = value;
				else
					CornerX2 = value;
			}
		}

		public override double Tilt
		{
			get
			{
				if(!rightAngleLeft)
					return CornerY2;
				return BackWall;
			}
			set
			{
				if(rightAngleLeft)
					BackWall = value;
				else
					CornerY2 = value;
			}
		}

		public override double Margin
		{
			get
			{
				if(rightAngleLeft)
					return CornerX;
				return LeftWall;
			}
			set
			{
				if(!rightAngleLeft)
					LeftWall = value;
				else
					CornerX = value;
			}
		}

		public override double Padding
		{
			get
			{
				if(rightAngleLeft)
					return CornerY;
				return FrontWall;
			}
			set
			{
				if(!rightAngleLeft)
					FrontWall = value;
				else
					CornerY = value;
			}
		}

		public override double Depth
		{
			get
			{
				if(rightAngleLeft)
					return CornerX2;
				return RightWall;
			}
			set
			{
				if(!rightAngleLeft)
					RightWall = value;
				else
					CornerX2 = value;
			}
		}

		public override double Weight
		{
			get
			{
				if(rightAngleLeft)
					return CornerY2;
				return BackWall;
			}
			set
			{
				if(!rightAngleLeft)
					BackWall = value;
				else
					CornerY2 = value;
			}
		}

		public override double Thickness
		{
			get
			{
				return Scale;
			}
		}

		/// <summary>
		/// +1 when the right angle is on the left and -1 otherwise; it mirrors every offset taken
		/// along the orientation axis.
		/// </summary>
		private int DirectionSign
		{
			get
			{
				if(!rightAngleLeft)
					return -1;
				return 1;
			}
		}

		/// <summary>
		/// RightAngleFactor and SlantFactor are exclusive 0/1 switches, so in the area edge
		/// formulas exactly one of the two terms is non-zero.
		/// </summary>
		private int RightAngleFactor
		{
			get
			{
				if(!rightAngleLeft)
					return 0;
				return 1;
			}
		}

		private int SlantFactor
		{
			get
			{
				if(!rightAngleLeft)
					return 1;
				return 0;
			}
		}

		/// <summary>
		/// The handles on the right-angled side stay fixed and the opposite pair moves, so the
		/// right angle is kept while the user drags.
		/// </summary>
		private DraggableHandle FixedLeftHandle
		{
			get
			{
				if(!rightAngleLeft)
					return BackLeftHandle;
				return FrontLeftHandle;
			}
		}

		private DraggableHandle FixedRightHandle
		{
			get
			{
				if(!rightAngleLeft)
					return BackRightHandle;
				return FrontRightHandle;
			}
		}

		private DraggableHandle MovableLeftHandle
		{
			get
			{
				if(!rightAngleLeft)
					return FrontLeftHandle;
				return BackLeftHandle;
			}
		}

		private DraggableHandle MovableRightHandle
		{
			get
			{
				if(!rightAngleLeft)
					return FrontRightHandle;
				return BackRightHandle;
			}
		}

        public override void SetBackEdgeFromAngle(double angle)
		{
			// Keeps the slant at the given angle over the zone depth Scale. Example: FrontEdge 4,
			// Scale 10 and angle 45° give BackEdge 4 + 10·tan(45°) = 14.
			BackEdge = FrontEdge + Scale * Math.Tan(angle);
		}

        public override void SetFrontEdgeFromAngle(double angle)
		{
			// Inverse of SetBackEdgeFromAngle: BackEdge 14, Scale 10 and angle 45° give FrontEdge
			// 4.
			FrontEdge = BackEdge - Scale * Math.Tan(angle);
		}

        public override string GetTypeName()
        {
            return "Right Trapezoid";
        }

        /// <summary>
        ///   Clones this zone.
        /// </summary>
        /// <returns>   The cloned zone.  </returns>
		public override object SaveState()
		{
			// Builds the copy from the current values, including orientation and which side has
			// the right angle.
			RightTrapezoid clone = new RightTrapezoid(PositionX, PositionY, Scale, FrontEdge, BackEdge, RightAngleLeft, Orientation.Copy());
			Geometry.Transform2(clone);
			return clone;
		}

		public override void FlipVertical()
		{
			// The base point is saved before the flip and put back afterwards, so the zone flips
			// about its own base point instead of moving.
			double baseX = BaseX;
			double baseY = BaseY;

			Orientation.Subtract(global::Geometry.Angle2.StraightAngle);
			Orientation.Copy();

			// Flipping mirrors the orientation, so the right angle has to change sides as well to
			// keep the same physical outline.
			rightAngleLeft = !rightAngleLeft;

			BaseX = baseX;
			BaseY = baseY;

			NotifyChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

		public override void Invert()
		{
			double baseX = BaseX;
			double baseY = BaseY;

			Orientation.Copy();
			rightAngleLeft = !rightAngleLeft;

			BaseX = baseX;
			BaseY = baseY;

			NotifyChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

        /// <summary>
        ///     Updates the Zone geometric values bases on a new base points of the zone.
        /// </summary>
        /// <param name="start">   The new start point. </param>
        /// <param name="end">   The new end point. </param>
        /// <param name="constraint">   The current snap mode. </param>
        /// <param name="screenAligned"> if set to <c>true</c> the zone is changed according to screen aligned drawing tool. </param>
         public override void ApplyDrag(PointF start, PointF end, PointConstraint constraint, bool screenAligned )
        {
			// Drawing always starts from the default orientation 0, so every later assignment is
			// made along the world axes.
			Orientation = new Angle2( 0 ); // 0 - default value for Zone

        	Scale = Math.Abs( end.X - start.X ); // length of parallel walls along x world axis
			double depth = Math.Abs( end.Y - start.Y ); // depth along world z axis
			double ratio = 2; // initialized for trapezoid
			// Dragging downward in Y puts the right angle on the left; this has to be set before
			// any wall setter runs, because those setters depend on the flag.
			rightAngleLeft = end.Y > start.Y;

			// The wall at the start point is anchored on the side the drag leaves from, and the
			// edge depth goes on the opposite parallel edge.
			if ( end.X > start.X )
				{
				LeftWall = start.X;
				BackEdge = depth;
				}
			else
				{
				RightWall = start.X;
				FrontEdge = depth;
				}

			FrontWall = start.Y; 

			// snapping
			double anchorWall = GetAnchorWall(start, end);
			if ( end.X > start.X )
				Scale += PointConstraint.Evaluate(constraint, new Segment[] { BackSide }, Alignment2.Left);
			else
				Scale += PointConstraint.Evaluate(constraint, new Segment[] { FrontSide }, Alignment2.Left);

			SetAnchorWall(start, end, anchorWall);

			PointF anchorPoint = GetAnchorPoint(start, end);
			if ( end.Y > start.Y && end.X > start.X )
				{
				// The short edge is set to half the long edge (ratio 2) both before and after
				// snapping Length, so the slant is measured on the final proportions. Example:
				// BackEdge 8 gives FrontEdge 4.
				FrontEdge = BackEdge / ratio;
				Length += PointConstraint.EvaluateFlagged(constraint, new Segment[] { new Segment(FrontRightPoint, BackRightPoint) }, false, Alignment2.Left);
				FrontEdge = BackEdge / ratio;
				}
			else if ( end.Y > start.Y && end.X <= start.X )
				{
				BackEdge = FrontEdge / ratio;
				Length += PointConstraint.EvaluateFlagged(constraint, new Segment[] { new Segment(FrontLeftPoint, BackLeftPoint) }, false, Alignment2.Left);
				BackEdge = FrontEdge / ratio;
				}
			else if ( end.X > start.X )
				{
				FrontEdge = BackEdge / ratio;
				Length += PointConstraint.EvaluateFlagged(constraint, new Segment[] { new Segment(BackRightPoint, FrontRightPoint) }, false, Alignment2.Left);
				FrontEdge = BackEdge / ratio;
				}
			else
				{
				BackEdge = FrontEdge / ratio;
				Length += PointConstraint.EvaluateFlagged(constraint, new Segment[] { new Segment(BackLeftPoint, FrontLeftPoint) }, false, Alignment2.Left);
				BackEdge = FrontEdge / ratio;
				}
			SetAnchorPoint(start, end, anchorPoint);


			if ( screenAligned )
			{
				// For a screen-aligned drag, if the width exceeds both edges, the long edge takes
				// the width and the short edge becomes half of it; otherwise the width grows to
				// the longer edge. The anchor corner or wall is restored each time, so the start
				// point stays put.
				if ( Scale > FrontEdge && Scale > BackEdge )
				{
					PointF cornerPoint = GetAnchorPoint(start, end);

					if ( end.X > start.X)
					{
						BackEdge = Scale;
						FrontEdge = BackEdge / ratio;
					}
					else
					{
						FrontEdge = Scale;
						BackEdge = FrontEdge / ratio;
					}

					SetAnchorPoint(start, end, cornerPoint);
				}
				else
				{
					double wall = GetAnchorWall(start, end);

					Scale = Math.Max(BackEdge, FrontEdge);

					SetAnchorWall(start, end, wall);
				}
			}
		}

        public override void WriteState(Persistence2.IValueStore store, string prefix)
		{
			base.WriteState(store, prefix);
			// Only the side flag is written here; every other value comes from the base state.
			SettingsExtensions.Write( store, prefix, "RightAngleLeft", RightAngleLeft );
		}

	    protected override void ReadProfile(Persistence2.IValueStore store, string prefix)
		{
			// The flag is read first so the base reads run with the right corner mapping; a
			// missing entry falls back to the current value.
			RightAngleLeft = SettingsExtensions.Read( store, prefix, "RightAngleLeft", RightAngleLeft );
			base.ReadProfile( store, prefix );
		}

		public double BaseEdgePointAX(IShapeModel model)
		{
			return base.GetAreaMargin( model );
		}

		public double BaseEdgePointAY(IShapeModel model)
		{
			return base.GetAreaPadding( model );
		}

		public double BaseEdgePointBX(IShapeModel model)
		{
			return base.GetAreaStroke( model );
		}

		public double BaseEdgePointBY(IShapeModel model)
		{
			return base.GetAreaTilt( model );
		}

		public override double GetAreaScale(IShapeModel model)
		{
			return BaseEdgePointAX( model ) + SlantFactor*Orientation.Sine*GetFrontLeftEdgeAt( model );
		}

		public override double GetAreaWidth(IShapeModel model)
		{
			return BaseEdgePointAY( model ) - SlantFactor*Orientation.Cosine*GetFrontLeftEdgeAt( model );
		}
		public override double GetAreaHeight(IShapeModel model)
		{
			return BaseEdgePointAX( model ) - RightAngleFactor*Orientation.Sine*GetFrontLeftEdgeAt( model );
		}
		public override double GetAreaRotation(IShapeModel model)
		{
			return BaseEdgePointAY( model ) + RightAngleFactor*Orientation.Cosine*GetFrontLeftEdgeAt( model );
		}
		public override double GetAreaOffsetX(IShapeModel model)
		{
			return BaseEdgePointBX( model ) + SlantFactor*Orientation.Sine*GetFrontRightEdgeAt( model );
		}
		public override double GetAreaOffsetY(IShapeModel model)
		{
			return BaseEdgePointBY( model ) - SlantFactor*Orientation.Cosine*GetFrontRightEdgeAt( model );
		}
		public override double GetAreaWeight(IShapeModel model)
		{
			return BaseEdgePointBX( model ) - RightAngleFactor*Orientation.Sine*GetFrontRightEdgeAt( model );
		}
		public override double GetAreaDepth(IShapeModel model)
		{
			return BaseEdgePointBY( model ) + RightAngleFactor*Orientation.Cosine*GetFrontRightEdgeAt( model );
		}

		public override double GetAreaMargin(IShapeModel model)
		{
			// Finds the edge point at position StartDistance measured from the zone centre across the depth
			// Scale, with the half depth as the reference.
			return PositionX - Orientation.Cosine*( Scale / 2 - model.StartDistance );
		}

		public override double GetAreaPadding(IShapeModel model)
		{
			return PositionY - Orientation.Sine*( Scale / 2 - model.StartDistance );
		}

		public override double GetAreaStroke(IShapeModel model)
		{
			return PositionX - Orientation.Cosine*( Scale / 2 - model.EndDistance );
		}

		public override double GetAreaTilt(IShapeModel model)
		{
			return PositionY - Orientation.Sine*( Scale / 2 - model.EndDistance );
		}

        public override ICollection<CurveSegment> BuildRenderItems(IShapeModel model)
        {
	        List<Point3D> points = new List<Point3D>();
	        // Points 0 and 1 are the upper and lower offsets at StartDistance, and points 2 and 3 are the
	        // same at EndDistance; the two curves share points 1 and 2.
	        points.Add( new Point3D( model.StartDistance, -GetUpperOffset(model.StartDistance), model.StartHeight ) );
	        points.Add( new Point3D( model.StartDistance, -GetLowerOffset(model.StartDistance), model.StartHeight ) );
	        points.Add( new Point3D( model.EndDistance, -GetUpperOffset(model.EndDistance), model.EndHeight ) );
	        points.Add( new Point3D( model.EndDistance, -GetLowerOffset(model.EndDistance), model.EndHeight ) );

	        return new List<CurveSegment>
		        {
			        new CurveSegment(points.Skip( 1 ).Take( 3 ) ),
			        new CurveSegment(points.Take( 3 ))
		        };
        }

        protected override void SyncDragHandle()
		{
			base.SyncDragHandle();

			FixedLeftHandle.snapEnabled = false;
			MovableLeftHandle.snapEnabled = true;
			FixedRightHandle.snapEnabled = false;
			MovableRightHandle.snapEnabled = true;

			// The side handles sit at the midpoint of the two values that make up their edge.
			LeftHandle.X = (Angle2 + Margin) / 2;
			LeftHandle.Y = (Opacity + Padding) / 2;
			RightHandle.X = (Stroke + Depth) / 2;
			RightHandle.Y = (Tilt + Weight) / 2;
		}

		protected override void HandleDragMove(object handle, double x, double y, bool snap, PointConstraint constraint, ProjectChangedStage stage)
		{
			AudienceZoneChangedTypes changeType = stage == ProjectChangedStage.FinishedDragging ? 0 : AudienceZoneChangedTypes.Size;

			// Each NaN field is filled only once per drag, so the values from before the drag are
			// kept until they are reset.
			if ( double.IsNaN(SavedDepth) )
				SavedDepth = Thickness;

			if( double.IsNaN(SavedBackEdgeValue) )
				SavedBackEdgeValue = BackEdge;

			if( double.IsNaN(SavedFrontEdgeValue) )
				SavedFrontEdgeValue = FrontEdge;

			if( double.IsNaN(SavedOrientationValue) )
				SavedOrientationValue = BaseX;

			if( double.IsNaN(SavedOriginYValue) )
				SavedOriginYValue = BaseY;

			if ( Layer == null)
				Layer = Geometry.Transform(this);

			if (OrientationVector.IsEmpty)
				AngleHandle.Direction = new Angle2(Orientation.Degrees + 180.0);
			// The drag vector is turned into the zone frame and rotated by 90°, mirrored by
			// DirectionSign; its component times its length becomes the new front edge.
			if ( handle == MovableLeftHandle ) // front edge handle
		        {
                    double dy = y - FrontWall;
			        double dx = x - LeftWall;
			        Angle2 direction = new Angle2(dy, dx);

			        direction.Subtract(Orientation);
			        direction.Degrees -= DirectionSign*90;

			        double delta = direction.Cosine * Math.Sqrt(dx*dx + dy*dy) - FrontEdge;

			        FrontEdge += delta;


			        Angle2 snapAngle = PointConstraint.MeasureVector(constraint, new Segment[] { new Segment( new PointF((float)CornerX, (float)CornerY), new PointF((float)CornerX2, (float)CornerY2) ) }, Alignment2.Left);
			        snapAngle.Scale( (double) DirectionSign );

			        // The slant is taken from the axis angle plus the constraint angle. With snap
			        // on, it is rounded to steps of 0.08726646259971647 rad, i.e. 5°; for example
			        // 0.2 rad rounds to 0.1745.
			        SetFrontEdgeFromAngle(Axis.Radians + snapAngle.Radians);
			        if ( snap )
					    SetFrontEdgeFromAngle( 0.08726646259971647 * Math.Round( Axis.Radians / 0.08726646259971647 ) );

					// The method returns after this, so the base handler never sees this handle.
					NotifyChanged(MovableLeftHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
					return;
		        } 
			if ( handle == MovableRightHandle ) // back edge handle
				{
				double dy = y - BackWall;
				double dx = x - RightWall;
				Angle2 direction = new Angle2( dy, dx );

				direction.Subtract(Orientation);
				direction.Degrees -= DirectionSign*90;

				double delta = direction.Cosine * Math.Sqrt(dx*dx + dy*dy) - BackEdge;

				BackEdge += delta;


				Angle2 snapAngle = PointConstraint.MeasureVector(constraint, new Segment[] { new Segment( new PointF((float)CornerX, (float)CornerY), new PointF((float)CornerX2, (float)CornerY2) ) }, Alignment2.Left);
				snapAngle.Scale( (double) DirectionSign );

				SetBackEdgeFromAngle(Axis.Radians + snapAngle.Radians);
				if ( snap )
					SetBackEdgeFromAngle( 0.08726646259971647 * Math.Round( Axis.Radians / 0.08726646259971647 ) );

				NotifyChanged(MovableRightHandle.ResolveTag(), AudienceZoneChangedTypes.Size | changeType, stage);
				return;
				} 
			base.HandleDragMove(handle, x, y, snap, constraint, stage);
		}

		private double GetAnchorWall(PointF start, PointF end)
		{
			if ( end.X > start.X)
				return LeftWall;
			return RightWall;
		}

		private PointF GetAnchorPoint(PointF start, PointF end)
		{
			if ( end.Y > start.Y && end.X > start.X )
				return FrontRightPoint;
			if ( end.Y > start.Y && end.X <= start.X)
				return FrontLeftPoint;
			if ( end.X > start.X)
				return BackRightPoint;
			return BackLeftPoint;
		}

		private void SetAnchorWall(PointF start, PointF end, double wall)
		{
			if( end.X > start.X )
				LeftWall = wall;
			else
				RightWall = wall;
		}

		private void SetAnchorPoint(PointF start, PointF end, PointF point)
		{
			if ( end.Y > start.Y && end.X > start.X )
				FrontRightPoint = point;
			else if ( end.Y > start.Y && end.X <= start.X)
				FrontLeftPoint = point;
			else if ( end.X > start.X )
				BackRightPoint = point;
			else
				BackLeftPoint = point;
		}
        
        private double GetInset()
        {
	        // The inset is a quarter of the edge sum, but never more than the shorter edge.
	        // Example: edges 4 and 12 give min(4, 4) = 4; edges 2 and 12 give min(3.5, 2) = 2.
	        return Math.Min( (FrontEdge + BackEdge) * 0.25, Math.Min(FrontEdge, BackEdge) );
        }

        private double GetEdgeDepthAt(double position)
        {
	        // Interpolates linearly from FrontEdge at 0 to BackEdge at Scale, minus the inset; a
	        // Scale of 0 uses FrontEdge.
	        if ( Scale == 0 )
		        return FrontEdge - GetInset();
	        return ( FrontEdge * ( Scale - position ) + BackEdge * position ) / Scale - GetInset();
        }

        private double GetUpperOffset(double position)
        {
            // On the slanted side the upper outline follows the interpolated edge, while the lower
            // outline stays at the fixed inset; the flag swaps which of the two carries the slope.
            if ( ! rightAngleLeft )
	            return GetEdgeDepthAt( position );
	        return GetInset();
		}

        private double GetLowerOffset(double position)
        {
            if ( ! rightAngleLeft )
	            return - GetInset();
	        return - GetEdgeDepthAt( position );
		}
	}
}
