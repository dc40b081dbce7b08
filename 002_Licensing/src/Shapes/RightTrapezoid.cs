using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATRA.Focus.Model;

namespace Shapes;

/// <summary>
/// Right angled trapezoid
/// </summary>
/// <seealso cref="TrapezoidZone" />
partial class RightTrapezoid : TrapezoidZone
{
	#region Constructors
	/// <summary>
	/// Default constructor required for load/save
	/// </summary>
	public RightTrapezoid() { }

	/// <summary>
	/// Initializes a new instance of <see cref="RightTrapezoid"/>.
	/// </summary>
	/// <param name="x">X coordinate of the position</param>
	/// <param name="y">Y coordinate of the position</param>
	/// <param name="depth">Distance between the front and back edges</param>
	/// <param name="frontEdge">Length of the front edge</param>
	/// <param name="backEdge">Length of the back edge</param>
	/// <param name="rightAngleLeft">True if the right angle is on the left side</param>
	/// <param name="orientation">Rotation of the element</param>
	public RightTrapezoid(double x, double y, double depth, double frontEdge,
		double backEdge, bool rightAngleLeft, s4fm.Angle orientation)
		: this()
	{
		// Orientation and the edge lengths are set before the side flag and the position, so that
		// PositionX and PositionY are applied to a fully shaped element.
		Orientation = orientation;
		Depth = depth;
		FrontEdge = frontEdge;
		BackEdge = backEdge;
		// This writes the field and not RightAngleLeft, because that setter reads and restores
		// Position, which would act on a half-built element here.
		this.rightAngleLeft = rightAngleLeft;
		PositionX = x;
		PositionY = y;
	}
	#endregion

	#region implicit properties

	/// <summary>
	/// True if the right angle is on the left side, false if it is on the right side.
	/// The position of the element is kept when the value changes.
	/// </summary>
	public bool RightAngleLeft
	{
		get
		{
			return rightAngleLeft;
		}
		set
		{
			// Position depends on which side holds the right angle. It is saved before the flag
			// changes and written back afterwards, so the element mirrors in place instead of
			// jumping.
			PointF position = Position;
			rightAngleLeft = value;
			Position = position;
		}
	}

	/// <summary>
	/// The x coordinate of the center of the element.
	/// </summary>
	protected override double CenterX
	{
		get
		{
			// The center lies on the mid line of the right-angled side, moved inward across the
			// element by SideInset. Math.Sign(FrontEdge) turns the inward direction around when
			// the front edge is negative, and Sign mirrors it for the other side.
			return (rightAngleLeft ? TopMidX : BottomMidX)
				- Sign * Orientation.Sin * Math.Sign(FrontEdge) * SideInset();
		}
	}

	/// <summary>
	/// The y coordinate of the center of the element.
	/// </summary>
	protected override double CenterY
	{
		get
		{
			return (rightAngleLeft ? TopMidY : BottomMidY)
				+ Sign * Orientation.Cos * Math.Sign(FrontEdge) * SideInset();
		}
	}

	/// <summary>
	/// The x coordinate of the left base point.
	/// </summary>
	public override double BaseLeftX
	{
		get
		{
			// The base points use the same inward shift as the center, so they stay on the
			// element's inner line between the near and far edges.
			return (rightAngleLeft ? NearLeftX : NearRightX)
				- Sign * Orientation.Sin * Math.Sign(FrontEdge) * SideInset();
		}
	}

	/// <summary>
	/// The y coordinate of the left base point.
	/// </summary>
	public override double BaseLeftY
	{
		get
		{
			return (rightAngleLeft ? NearLeftY : NearRightY)
				+ Sign * Orientation.Cos * Math.Sign(FrontEdge) * SideInset();
		}
	}

	/// <summary>
	/// The x coordinate of the right base point.
	/// </summary>
	public override double BaseRightX
	{
		get
		{
			return (rightAngleLeft ? FarLeftX : FarRightX)
				- Sign * Orientation.Sin * Math.Sign(FrontEdge) * SideInset();
		}
	}

	/// <summary>
	/// The y coordinate of the right base point.
	/// </summary>
	public override double BaseRightY
	{
		get
		{
			return (rightAngleLeft ? FarLeftY : FarRightY)
				+ Sign * Orientation.Cos * Math.Sign(FrontEdge) * SideInset();
		}
	}
	#endregion

	#region explicit properties

	/// <summary>
	/// Gets or sets the x coordinate of the start of the right angled side.
	/// </summary>
	public double SideStartX
	{
		get
		{
			return base.BaseLeftX;
		}
		set
		{
			// Assigning any corner coordinate moves the whole element by the difference and never
			// reshapes it. For example, if SideStartX is 3 and 5 is assigned, PositionX grows by
			// 2.
			double x = value - SideStartX;
			PositionX += x;
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the start of the right angled side.
	/// </summary>
	public double SideStartY
	{
		get
		{
			return base.BaseLeftY;
		}
		set
		{
			double y = value - SideStartY;
			PositionY += y;
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the start of the opposite side.
	/// </summary>
	public double OppositeStartX
	{
		get
		{
			return base.BaseRightX;
		}
		set
		{
			double x = value - OppositeStartX;
			PositionX += x;
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the start of the opposite side.
	/// </summary>
	public double OppositeStartY
	{
		get
		{
			return base.BaseRightY;
		}
		set
		{
			double y = value - OppositeStartY;
			PositionY += y;
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the end of the front edge.
	/// </summary>
	public double SideEndX
	{
		get
		{
			// The front edge runs from the side start across the element, perpendicular to
			// Orientation. Sign makes it run the other way when the right angle is on the right.
			return SideStartX - Sign * Orientation.Sin * FrontEdge;
		}
		set
		{
			double x = value - SideEndX;
			PositionX += x;
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the end of the front edge.
	/// </summary>
	public double SideEndY
	{
		get
		{
			return SideStartY + Sign * Orientation.Cos * FrontEdge;
		}
		set
		{
			double y = value - SideEndY;
			PositionY += y;
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the end of the back edge.
	/// </summary>
	public double OppositeEndX
	{
		get
		{
			return OppositeStartX - Sign * Orientation.Sin * BackEdge;
		}
		set
		{
			double x = value - OppositeEndX;
			PositionX += x;
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the end of the back edge.
	/// </summary>
	public double OppositeEndY
	{
		get
		{
			return OppositeStartY + Sign * Orientation.Cos * BackEdge;
		}
		set
		{
			double y = value - OppositeEndY;
			PositionY += y;
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the near left corner.
	/// </summary>
	public override double NearLeftX
	{
		get
		{
			// Near and far corners map onto the side and opposite points according to which side
			// holds the right angle. The right-angled corner is the start point, and the other
			// corner is the end point.
			return rightAngleLeft ? SideStartX : SideEndX;
		}
		set
		{
			if (rightAngleLeft)
			{
				SideStartX = value;
			}
			else
			{
				SideEndX = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the near left corner.
	/// </summary>
	public override double NearLeftY
	{
		get
		{
			return rightAngleLeft ? SideStartY : SideEndY;
		}
		set
		{
			if (rightAngleLeft)
			{
				SideStartY = value;
			}
			else
			{
				SideEndY = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the far left corner.
	/// </summary>
	public override double FarLeftX
	{
		get
		{
			return rightAngleLeft ? OppositeStartX : OppositeEndX;
		}
		set
		{
			if (rightAngleLeft)
			{
				OppositeStartX = value;
			}
			else
			{
				OppositeEndX = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the far left corner.
	/// </summary>
	public override double FarLeftY
	{
		get
		{
			return rightAngleLeft ? OppositeStartY : OppositeEndY;
		}
		set
		{
			if (rightAngleLeft)
			{
				OppositeStartY = value;
			}
			else
			{
				OppositeEndY = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the near right corner.
	/// </summary>
	public override double NearRightX
	{
		get
		{
			return !rightAngleLeft ? SideStartX : SideEndX;
		}
		set
		{
			if (!rightAngleLeft)
			{
				SideStartX = value;
			}
			else
			{
				SideEndX = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the near right corner.
	/// </summary>
	public override double NearRightY
	{
		get
		{
			return !rightAngleLeft ? SideStartY : SideEndY;
		}
		set
		{
			if (!rightAngleLeft)
			{
				SideStartY = value;
			}
			else
			{
				SideEndY = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the x coordinate of the far right corner.
	/// </summary>
	public override double FarRightX
	{
		get
		{
			return !rightAngleLeft ? OppositeStartX : OppositeEndX;
		}
		set
		{
			if (!rightAngleLeft)
			{
				OppositeStartX = value;
			}
			else
			{
				OppositeEndX = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the y coordinate of the far right corner.
	/// </summary>
	public override double FarRightY
	{
		get
		{
			return !rightAngleLeft ? OppositeStartY : OppositeEndY;
		}
		set
		{
			if (!rightAngleLeft)
			{
				OppositeStartY = value;
			}
			else
			{
				OppositeEndY = value;
			}
		}
	}

	/// <summary>
	/// The width of the element, equal to its depth.
	/// </summary>
	public override double Width
	{
		get
		{
			return Depth;
		}
	}
	#endregion

	#region helper properties

	/// <summary>
	/// A number corresponding to the right angle being left (1) or right (-1)
	/// </summary>
	/// <value>
	/// The sign.
	/// </value>
	private int Sign
	{
		get
		{
			// Sign is used where the two layouts mirror each other. SignLeft and SignRight are
			// used where one layout adds an offset and the other adds none.
			return rightAngleLeft ? 1 : -1;
		}
	}

	/// <summary>
	/// A number corresponding to the right angle being left (1) or right (0)
	/// </summary>
	/// <value>
	/// The sign left with zero.
	/// </value>
	private int SignLeft
	{
		get
		{
			return rightAngleLeft ? 1 : 0;
		}
	}

	/// <summary>
	/// A number corresponding to the right angle being left (0) or right (1)
	/// </summary>
	/// <value>
	/// The sign right with zero.
	/// </value>
	private int SignRight
	{
		get
		{
			return rightAngleLeft ? 0 : 1;
		}
	}

	/// <summary>
	/// The near handle on the right angled side.
	/// </summary>
	private DragHandle RightAngleNearHandle
	{
		get
		{
			return rightAngleLeft ? NearLeftHandle : NearRightHandle;
		}
	}

	/// <summary>
	/// The far handle on the right angled side.
	/// </summary>
	private DragHandle RightAngleFarHandle
	{
		get
		{
			return rightAngleLeft ? FarLeftHandle : FarRightHandle;
		}
	}

	/// <summary>
	/// The near handle on the angled side.
	/// </summary>
	private DragHandle AngledNearHandle
	{
		get
		{
			return rightAngleLeft ? NearRightHandle : NearLeftHandle;
		}
	}

	/// <summary>
	/// The far handle on the angled side.
	/// </summary>
	private DragHandle AngledFarHandle
	{
		get
		{
			return rightAngleLeft ? FarRightHandle : FarLeftHandle;
		}
	}
	#endregion

	#region public methods

	/// <summary>
	/// Changes the back edge based on angle.
	/// </summary>
	/// <param name="angle">The angle.</param>
	public override void SetBackAngle(double angle)
	{
		// The back edge grows by Depth times tan(angle). For example, FrontEdge 4, Depth 10 and an
		// angle of 45 degrees give BackEdge 14. At an angle of 90 degrees the tangent blows up.
		BackEdge = FrontEdge
			+ Depth * Math.Tan(angle);
	}

	/// <summary>
	/// Changes the front edge based on angle.
	/// </summary>
	/// <param name="angle">The angle.</param>
	public override void SetFrontAngle(double angle)
	{
		// This is the inverse of SetBackAngle. For example, BackEdge 14, Depth 10 and 45 degrees
		// give FrontEdge 4.
		FrontEdge = BackEdge
			- Depth * Math.Tan(angle);
	}

	/// <summary>
	/// Gets the display name of the element kind.
	/// </summary>
	/// <returns>The name of the element kind</returns>
	public override string KindName()
	{
		return "Right Trapezoid";
	}

	/// <summary>
	/// Makes a deep copy.
	/// </summary>
	/// <returns></returns>
	public override object Clone()
	{
		RightTrapezoid result = new RightTrapezoid(
			PositionX, PositionY, Depth,
			FrontEdge, BackEdge,
			RightAngleLeft, Orientation.Normalize());
		Metadata.CopyTo(result);
		return result;
	}

	/// <summary>
	/// Inverts the element.
	/// </summary>
	public override void FlipOrientation()
	{
		// The center is captured first, then the element turns a half turn and switches sides, and
		// finally the center is restored. Together these mirror the element about its own center.
		double x = CenterX;
		double y = CenterY;
		Orientation.Subtract(s4fm.Angle.HalfTurn);
		Orientation.Normalize();
		rightAngleLeft = !rightAngleLeft;
		CenterX = x;
		CenterY = y;
		invokeChildChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
	}

	/// <summary>
	/// Moves the right angle to the other side and vice versa.
	/// </summary>
	public override void FlipOrientationSilently()
	{
		// Unlike FlipOrientation, this switches sides without the half turn. The center is still
		// kept.
		double x = CenterX;
		double y = CenterY;
		Orientation.Normalize();
		rightAngleLeft = !rightAngleLeft;
		CenterX = x;
		CenterY = y;
		invokeChildChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
	}

	/// <summary>
	/// Sets up the element from a drag between two points.
	/// </summary>
	/// <param name="leftControlPoint">The start point of the drag.</param>
	/// <param name="rightControlPoint">The end point of the drag.</param>
	/// <param name="system">The drag context used for snapping.</param>
	/// <param name="limitHeights">True to limit the edges by the depth.</param>
	public override void InitFromDrag(PointF leftControlPoint, PointF rightControlPoint,
		DragContext system, bool limitHeights)
	{
		// Drawing always starts unrotated. The horizontal drag extent becomes Depth, and the
		// vertical extent becomes the longer edge.
		Orientation = new s4fm.Angle(0d);
		Depth = Math.Abs(rightControlPoint.X - leftControlPoint.X);
		double a = Math.Abs(rightControlPoint.Y - leftControlPoint.Y);
		double factorTimesTwo = 2.0;
		// Dragging downward puts the right angle on the left.
		rightAngleLeft = rightControlPoint.Y > leftControlPoint.Y;
		if (rightControlPoint.X > leftControlPoint.X)
		{
			// When dragging to the right, the start point anchors the right-angled side and the
			// back edge is the long one. When dragging to the left, the opposite side is anchored
			// and the front edge is long.
			SideStartX = (double)leftControlPoint.X;
			BackEdge = a;
		}
		else
		{
			OppositeStartX = (double)leftControlPoint.X;
			FrontEdge = a;
		}
		SideStartY = (double)leftControlPoint.Y;
		// This start coordinate is saved before Depth is snapped. The snap moves the element, and
		// restoring the coordinate keeps the dragged start point in place.
		double originalFirstHeight
			= GetStartX(leftControlPoint, rightControlPoint);
		if (rightControlPoint.X > leftControlPoint.X)
		{
			Depth += DragContext.SnapDistance
				(system, new[] { FarSide }, SnapMode.Lines);
		}
		else
		{
			Depth += DragContext.SnapDistance
				(system, new[] { NearSide }, SnapMode.Lines);
		}
		SetStartX(leftControlPoint, rightControlPoint, originalFirstHeight);
		PointF originalAngled
			= GetCornerPoint(leftControlPoint, rightControlPoint);
		if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X > leftControlPoint.X)
		{
			// The short edge is set to half the long edge before and after snapping EdgeAverage.
			// This keeps the 1:2 ratio. For example, BackEdge 10 gives FrontEdge 5, an average of
			// 7.5.
			FrontEdge = BackEdge / factorTimesTwo;
			EdgeAverage += DragContext.SnapDistance(system,
				new[] { new esbb.Segment(FarLeftPoint, FarRightPoint) }, false, SnapMode.Lines);
			FrontEdge = BackEdge / factorTimesTwo;
		}
		else if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X <= leftControlPoint.X)
		{
			BackEdge = FrontEdge / factorTimesTwo;
			EdgeAverage += DragContext.SnapDistance(system,
				new[] { new esbb.Segment(NearLeftPoint, NearRightPoint) }, false, SnapMode.Lines);
			BackEdge = FrontEdge / factorTimesTwo;
		}
		else if (rightControlPoint.X > leftControlPoint.X)
		{
			FrontEdge = BackEdge / factorTimesTwo;
			EdgeAverage += DragContext.SnapDistance(system,
				new[] { new esbb.Segment(FarRightPoint, FarLeftPoint) }, false, SnapMode.Lines);
			FrontEdge = BackEdge / factorTimesTwo;
		}
		else
		{
			BackEdge = FrontEdge / factorTimesTwo;
			EdgeAverage += DragContext.SnapDistance(system,
				new[] { new esbb.Segment(NearRightPoint, NearLeftPoint) }, false, SnapMode.Lines);
			BackEdge = FrontEdge / factorTimesTwo;
		}
		// The corner chosen by the drag quadrant is restored after the edge snap, so that corner
		// stays where it was before the snap.
		SetCornerPoint(leftControlPoint, rightControlPoint, originalAngled);
		if (limitHeights)
		{
			// With limitHeights, a depth longer than both edges makes the long edge equal to
			// Depth, with the short edge at half of it. Otherwise Depth shrinks to the longer edge
			// while the start side stays put.
			if (Depth > FrontEdge
				&& Depth > BackEdge)
			{
				PointF orginalBothAngled
					= GetCornerPoint(leftControlPoint, rightControlPoint);
				if (rightControlPoint.X > leftControlPoint.X)
				{
					BackEdge = Depth;
					FrontEdge = BackEdge / factorTimesTwo;
				}
				else
				{
					FrontEdge = Depth;
					BackEdge = FrontEdge / factorTimesTwo;
				}
				SetCornerPoint(leftControlPoint, rightControlPoint, orginalBothAngled);
			}
			else
			{
				double originalSecondHeight
					= GetStartX(leftControlPoint, rightControlPoint);
				Depth = Math.Max(BackEdge, FrontEdge);
				SetStartX(leftControlPoint, rightControlPoint, originalSecondHeight);
			}
		}
	}

	/// <summary>
	/// Saves the specified path.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="path">The path.</param>
	public override void WriteProperties(esbb.PropertyStore format, string path)
	{
		base.WriteProperties(format, path);
		esbb.SettingsExtensions.Write(format, path, "RightAngleLeft", RightAngleLeft);
	}

	/// <summary>
	/// Loads the specified path.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="path">The path.</param>
	protected override void ReadProperties(esbb.PropertyStore format, string path)
	{
		// The side is read before the base properties, so the positions loaded by the base are
		// applied with the loaded side already in effect. The current value is the fallback when
		// the key is absent.
		RightAngleLeft = esbb.SettingsExtensions.Read(format, path, "RightAngleLeft", RightAngleLeft);
		base.ReadProperties(format, path);
	}
	#endregion

	#region projection methods
	/// <summary>
	/// Gets the x coordinate of the near base corner for the reference zone.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The x coordinate of the near base corner</returns>
	public double BaseCornerXNear(AnchorPoint referenceZone)
	{
		return base.ProjectNearX(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the near base corner for the reference zone.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The y coordinate of the near base corner</returns>
	public double BaseCornerYNear(AnchorPoint referenceZone)
	{
		return base.ProjectNearY(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the far base corner for the reference zone.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The x coordinate of the far base corner</returns>
	public double BaseCornerXFar(AnchorPoint referenceZone)
	{
		return base.ProjectFarX(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the far base corner for the reference zone.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The y coordinate of the far base corner</returns>
	public double BaseCornerYFar(AnchorPoint referenceZone)
	{
		return base.ProjectFarY(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the front left corner for the reference zone.
	/// </summary>
	public override double FrontLeftX(AnchorPoint referenceZone)
	{
		return BaseCornerXNear(referenceZone) + SignRight * Orientation.Sin * FrontWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the front left corner for the reference zone.
	/// </summary>
	public override double FrontLeftY(AnchorPoint referenceZone)
	{
		return BaseCornerYNear(referenceZone) - SignRight * Orientation.Cos * FrontWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the front right corner for the reference zone.
	/// </summary>
	public override double FrontRightX(AnchorPoint referenceZone)
	{
		return BaseCornerXNear(referenceZone) - SignLeft * Orientation.Sin * FrontWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the front right corner for the reference zone.
	/// </summary>
	public override double FrontRightY(AnchorPoint referenceZone)
	{
		return BaseCornerYNear(referenceZone) + SignLeft * Orientation.Cos * FrontWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the back left corner for the reference zone.
	/// </summary>
	public override double BackLeftX(AnchorPoint referenceZone)
	{
		return BaseCornerXFar(referenceZone) + SignRight * Orientation.Sin * BackWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the back left corner for the reference zone.
	/// </summary>
	public override double BackLeftY(AnchorPoint referenceZone)
	{
		return BaseCornerYFar(referenceZone) - SignRight * Orientation.Cos * BackWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the back right corner for the reference zone.
	/// </summary>
	public override double BackRightX(AnchorPoint referenceZone)
	{
		return BaseCornerXFar(referenceZone) - SignLeft * Orientation.Sin * BackWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the y coordinate of the back right corner for the reference zone.
	/// </summary>
	public override double BackRightY(AnchorPoint referenceZone)
	{
		return BaseCornerYFar(referenceZone) + SignLeft * Orientation.Cos * BackWidthAt(referenceZone);
	}

	/// <summary>
	/// Gets the x coordinate of the near projection point.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The x coordinate of the near projection point</returns>
	public override double ProjectNearX(AnchorPoint referenceZone)
	{
		// Position is the middle of the depth. NearOffset is measured from the near edge along
		// Orientation, hence the subtraction from Depth/2.
		return PositionX - Orientation.Cos
			* (Depth / 2d - referenceZone.NearOffset);
	}

	/// <summary>
	/// Gets the y coordinate of the near projection point.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The y coordinate of the near projection point</returns>
	public override double ProjectNearY(AnchorPoint referenceZone)
	{
		return PositionY - Orientation.Sin
			* (Depth / 2d - referenceZone.NearOffset);
	}

	/// <summary>
	/// Gets the x coordinate of the far projection point.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The x coordinate of the far projection point</returns>
	public override double ProjectFarX(AnchorPoint referenceZone)
	{
		return PositionX - Orientation.Cos
			* (Depth / 2d - referenceZone.FarOffset);
	}

	/// <summary>
	/// Gets the y coordinate of the far projection point.
	/// </summary>
	/// <param name="referenceZone">The reference zone.</param>
	/// <returns>The y coordinate of the far projection point</returns>
	public override double ProjectFarY(AnchorPoint referenceZone)
	{
		return PositionY - Orientation.Sin
			* (Depth / 2d - referenceZone.FarOffset);
	}

	/// <summary>
	/// Gets the side outlines of the element.
	/// </summary>
	/// <param name="referenceZone">The reference <see cref="AnchorPoint"/>.</param>
	/// <returns>
	/// The outlines as list of paths.
	/// </returns>
	public override ICollection<s4ge.CurveSegment> BuildSegments(AnchorPoint referenceZone)
	{
		// Each point is (offset along depth, negated side offset, height): first the two near
		// points, then the two far points.
		List<s4co.Point3D> result
			= new List<s4co.Point3D>();
		result.Add(new s4co.Point3D(referenceZone.NearOffset,
			-FirstSideOffset(referenceZone.NearOffset),
			referenceZone.NearHeight));
		result.Add(new s4co.Point3D(referenceZone.NearOffset,
			-SecondSideOffset(referenceZone.NearOffset),
			referenceZone.NearHeight));
		result.Add(new s4co.Point3D(referenceZone.FarOffset,
			-FirstSideOffset(referenceZone.FarOffset),
			referenceZone.FarHeight));
		result.Add(new s4co.Point3D(referenceZone.FarOffset,
			-SecondSideOffset(referenceZone.FarOffset),
			referenceZone.FarHeight));
		// Both paths have three points and share the middle two: the first uses points 1 to 3, the
		// second uses points 0 to 2.
		return new List<s4ge.CurveSegment>
		{
			new s4ge.CurveSegment(result.Skip(1).Take(3)),
			new s4ge.CurveSegment(result.Take(3))
		};
	}
	#endregion

	#region ControlPoint overrides
	/// <summary>
	/// Updates the visibility and positions of the handles.
	/// </summary>
	protected override void UpdateHandles()
	{
		base.UpdateHandles();

		// The right-angled corners are hidden. Only the angled side's corners can be dragged here,
		// which changes the front and back edges.
		RightAngleNearHandle.Visible = false;
		AngledNearHandle.Visible = true;
		RightAngleFarHandle.Visible = false;
		AngledFarHandle.Visible = true;

		// The base handles sit at the midpoints of the near and far edges.
		BaseLeftHandle.X = (NearLeftX + NearRightX) / 2;
		BaseLeftHandle.Y = (NearLeftY + NearRightY) / 2;

		BaseRightHandle.X = (FarLeftX + FarRightX) / 2;
		BaseRightHandle.Y = (FarLeftY + FarRightY) / 2;
	}

	/// <summary>
	/// Responds to dragging of the handles on the angled side and changes
	/// the front or back edge accordingly.
	/// </summary>
	/// <param name="originator">The originator.</param>
	/// <param name="x">The x coordinate of the dragged handle.</param>
	/// <param name="y">The y coordinate of the dragged handle.</param>
	/// <param name="snap">True to round the angle to steps of 5 degrees.</param>
	/// <param name="system">The drag context.</param>
	/// <param name="stage">The stage.</param>
	protected override void OnHandleDragged(object originator, double x, double y,
		bool snap, DragContext system, ProjectChangedStage stage)
	{
		// This yields no extra flag once dragging finishes, and the flag value 1 while the drag is
		// still in progress.
		AudienceZoneChangedTypes naturalFirstAttribute = (AudienceZoneChangedTypes)(
						(stage == ProjectChangedStage.FinishedDragging)
						? 0
						: 1);
		// NaN marks a value not yet captured. The start state is recorded only on the first drag
		// event and kept for the rest of the drag.
		if (double.IsNaN(InitialDepth))
		{
			InitialDepth = Width;
		}
		if (double.IsNaN(InitialBackEdge))
		{
			InitialBackEdge = BackEdge;
		}
		if (double.IsNaN(InitialFrontEdge))
		{
			InitialFrontEdge = FrontEdge;
		}
		if (double.IsNaN(InitialCenterX))
		{
			InitialCenterX = CenterX;
		}
		if (double.IsNaN(InitialCenterY))
		{
			InitialCenterY = CenterY;
		}
		if (DragStartState == null)
		{
			DragStartState = Metadata.Snapshot(this);
		}

		if (DragStartOrientation.IsDefined)
		{
			RotateHandle.Direction = new s4fm.Angle(Orientation.Degrees + 180d);
		}
		if (originator == AngledNearHandle)
		{
			// The handle offset is measured from the right-angled corner on the same edge.
			double firstDeltaY = y - SideStartY;
			double firstDeltaX = x - SideStartX;
			s4fm.Angle xAxis = new s4fm.Angle(firstDeltaY,
				firstDeltaX);
			xAxis.Subtract(Orientation);
			// The angle is made relative to the element and turned by a quarter turn. Its cosine
			// then projects the offset onto the edge direction, so the edge length becomes that
			// projected distance.
			xAxis.Degrees -= Sign * 90;
			double distanceTravelled
				= Math.Sqrt(firstDeltaX * firstDeltaX
				+ firstDeltaY * firstDeltaY);
			double delta = distanceTravelled * xAxis.Cos - FrontEdge;
			FrontEdge += delta;
			s4fm.Angle height = DragContext.SnapAngle(
				system,
				new[]
						{ new esbb.Segment(
						new PointF((float)SideEndX,
						(float)SideEndY),
						new PointF((float)OppositeEndX,
						(float)OppositeEndY)) },
					SnapMode.Lines);
			// The snapped correction is mirrored by Sign, because the slope runs the other way
			// when the right angle is on the right.
			height.Multiply(Sign);
			SetFrontAngle(SlopeVector.Radians + height.Radians);
			if (snap)
			{
				// 0.08726646259971647 is 5 degrees in radians, matching the snap step. The slope
				// is rounded to the nearest multiple of it.
				SetFrontAngle(0.08726646259971647 * Math.Round(
					SlopeVector.Radians / 0.08726646259971647));
			}
			invokeChildChanged(AngledNearHandle.GetLocation(),
				AudienceZoneChangedTypes.Size | naturalFirstAttribute,
				stage);
		}
		else if (originator == AngledFarHandle)
		{
			double lastDeltaY = y - OppositeStartY;
			double lastDeltaX = x - OppositeStartX;
			s4fm.Angle xAxis
				= new s4fm.Angle(lastDeltaY, lastDeltaX);
			xAxis.Subtract(Orientation);
			xAxis.Degrees -= Sign * 90;
			double distanceTravelled =
				Math.Sqrt(lastDeltaX * lastDeltaX
				+ lastDeltaY * lastDeltaY);
			double delta = distanceTravelled * xAxis.Cos - BackEdge;
			BackEdge += delta;
			s4fm.Angle heights
				= DragContext.SnapAngle(system,
				new[]
						{ new esbb.Segment(
						new PointF((float)SideEndX,
						(float)SideEndY),
						new PointF((float)OppositeEndX,
						(float)OppositeEndY)) },
				SnapMode.Lines);

			// This mirrors the correction as for the near handle. Here the back edge changes, and
			// the front edge stays fixed.
			heights.Multiply(Sign);
			SetBackAngle(SlopeVector.Radians + heights.Radians);
			if (snap)
			{
				SetBackAngle(0.08726646259971647 * Math.Round(
					SlopeVector.Radians / 0.08726646259971647));
			}
			invokeChildChanged(AngledFarHandle.GetLocation(),
				AudienceZoneChangedTypes.Size | naturalFirstAttribute,
				stage);
		}
		else
		{
			// All other handles, such as the base, rotate and position handles, keep the base
			// behaviour.
			base.OnHandleDragged(originator, x, y,
				snap, system, stage);
		}
	}
	#endregion

	#region private methods
	/// <summary>
	/// Gets the x coordinate of the start of the side that the drag direction selects.
	/// </summary>
	/// <param name="leftControlPoint">The start point of the drag.</param>
	/// <param name="rightControlPoint">The end point of the drag.</param>
	/// <returns>The x coordinate of the selected side start</returns>
	private double GetStartX(
		PointF leftControlPoint, PointF rightControlPoint)
	{
		return rightControlPoint.X > leftControlPoint.X ? SideStartX : OppositeStartX;
	}

	/// <summary>
	/// Gets the corner point that the drag direction selects.
	/// </summary>
	/// <param name="leftControlPoint">The start point of the drag.</param>
	/// <param name="rightControlPoint">The end point of the drag.</param>
	/// <returns>The selected corner point</returns>
	private PointF GetCornerPoint(
		PointF leftControlPoint, PointF rightControlPoint)
	{
		// The quadrant is chosen by the drag direction. Equal X counts as a drag to the left, and
		// equal Y counts as upward.
		if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X > leftControlPoint.X)
		{
			return FarLeftPoint;
		}
		else if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X <= leftControlPoint.X)
		{
			return NearLeftPoint;
		}
		else if (rightControlPoint.X > leftControlPoint.X)
		{
			return FarRightPoint;
		}
		else
		{
			return NearRightPoint;
		}
	}

	/// <summary>
	/// Sets the x coordinate of the start of the side that the drag direction selects.
	/// </summary>
	/// <param name="leftControlPoint">The start point of the drag.</param>
	/// <param name="rightControlPoint">The end point of the drag.</param>
	/// <param name="value">The x coordinate.</param>
	private void SetStartX(
		PointF leftControlPoint, PointF rightControlPoint, double value)
	{
		if (rightControlPoint.X > leftControlPoint.X)
		{
			SideStartX = value;
		}
		else
		{
			OppositeStartX = value;
		}
	}

	/// <summary>
	/// Sets the corner point that the drag direction selects.
	/// </summary>
	/// <param name="leftControlPoint">The start point of the drag.</param>
	/// <param name="rightControlPoint">The end point of the drag.</param>
	/// <param name="point">The point.</param>
	private void SetCornerPoint(
		PointF leftControlPoint, PointF rightControlPoint, PointF point)
	{
		if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X > leftControlPoint.X)
		{
			FarLeftPoint = point;
		}
		else if (rightControlPoint.Y > leftControlPoint.Y
			&& rightControlPoint.X <= leftControlPoint.X)
		{
			NearLeftPoint = point;
		}
		else if (rightControlPoint.X > leftControlPoint.X)
		{
			FarRightPoint = point;
		}
		else
		{
			NearRightPoint = point;
		}
	}

	/// <summary>
	/// Gets the inset of the sides.
	/// </summary>
	/// <returns></returns>
	private double SideInset()
	{
		// The inset is a quarter of the edge sum, capped by the shorter edge. For example, edges 4
		// and 8 give min(3, 4) = 3, and edges 1 and 9 give min(2.5, 1) = 1.
		return Math.Min((FrontEdge + BackEdge) / 4d,
			Math.Min(FrontEdge, BackEdge));
	}

	/// <summary>
	/// Gets the side length.
	/// </summary>
	/// <param name="t">The t.</param>
	/// <returns></returns>
	private double InnerSideLength(double t)
	{
		// This interpolates the edge length linearly over the depth, less the inset. t = 0 gives
		// FrontEdge - inset, and t = Depth gives BackEdge - inset. A Depth of zero divides by
		// zero.
		return (FrontEdge * (Depth - t) + BackEdge * t)
			/ Depth - SideInset();
	}

	/// <summary>
	/// Gets the first side length.
	/// </summary>
	/// <param name="t">The t.</param>
	/// <returns></returns>
	private double FirstSideOffset(double t)
	{
		// The right-angled side sits at the fixed inset, while the angled side follows the
		// interpolated length. Which one comes first depends on the side.
		return rightAngleLeft ? SideInset() : InnerSideLength(t);
	}

	/// <summary>
	/// Gets the second side length.
	/// </summary>
	/// <param name="t">The t.</param>
	/// <returns></returns>
	private double SecondSideOffset(double t)
	{
		return rightAngleLeft ? -InnerSideLength(t) : -SideInset();
	}
	#endregion
}
