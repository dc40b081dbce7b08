/*
 * Maps chart angles and axis values to screen pixels on a circular plot, and supplies axis
 * settings, hit and paint event data, a paintable layer, RGB/HSL color conversion and a label
 * drawn vertically. PolarPlot holds the pixel center and radius. It passes chart angles through
 * AngularAxis.ToScreenAngle and scales values with the RadialAxis CenterValue..OuterValue range,
 * so Center and Radius must be set before its point methods give useful results. PolarLayer hands
 * a PolarPaintEventArgs, which carries a Graphics and a PolarPlot, to its subscribers only while
 * Visible is true. Colors travel from Color to RgbColor (channels 0..1) to HslColor, and back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using Charting;

namespace Charting
{
	/// <summary>
	/// Converts between the screen and the polar frame of one plot. The angles in PointAt and
	/// PointAtValue are screen degrees, with 0 pointing right and positive angles turning
	/// counterclockwise; the PointAtChart methods first map chart angles through the angular axis.
	/// Radial values are scaled linearly so that CenterValue sits at Center and OuterValue sits at
	/// Radius pixels.
	/// </summary>
	public class PolarPlot
	{
		/// <summary>
		/// Pixel position of the circle's middle; every point method offsets from it.
		/// </summary>
		public System.Drawing.PointF Center;
		/// <summary>
		/// Pixel distance at which RadialAxis.OuterValue is drawn; the same length is used as the
		/// divisor in ToPolar.
		/// </summary>
		public float Radius;
		public System.Drawing.Drawing2D.GraphicsPath Path;
		public System.Drawing.Rectangle Bounds;
		/// <summary>
		/// Both lists are created empty by the constructor and are never null afterwards.
		/// </summary>
		internal List<Charting.AxisTickLabel> Spokes;
		internal List<Charting.AxisTickLabel> Rings;
		private Charting.AngularAxis angularAxis;
		private Charting.RadialAxis radialAxis;
		internal Charting.AxisTicks style;
		internal PolarPlot(Charting.AngularAxis angular, Charting.RadialAxis radial)
		{
			this.angularAxis = angular;
			this.radialAxis = radial;
			this.Spokes = new List<Charting.AxisTickLabel>();
			this.Rings = new List<Charting.AxisTickLabel>();
		}

		/// <summary>
		/// Screen Y grows downward, so the angle is negated before Cos and Sin to keep positive
		/// angles counterclockwise on screen. Example: center (50,50), angle 90, distance 10 gives
		/// cos(-π/2)=0 and sin(-π/2)=-1, so the result is (50,40), straight above the center.
		/// </summary>
		public System.Drawing.PointF PointAt(float angle, float distance)
		{
			double radians = (double)angle * Math.PI / 180.0;
			System.Drawing.PointF point = new System.Drawing.PointF((float)(this.Center.X + distance * Math.Cos(-radians)), (float)(this.Center.Y + distance * Math.Sin(-radians)));
			return point;
		}

		/// <summary>
		/// Linear scale: with center value 0, outer value 10 and Radius 200, the value 5 gives
		/// 200·5/10 = 100 pixels. Math.Max clamps negative results to 0, so values on the far side
		/// of CenterValue collapse onto the center. The divisor is OuterValue minus CenterValue,
		/// which RadialAxis keeps from being zero through its setters and SetRange.
		/// </summary>
		public float ValueToRadius(float value)
		{
			return Math.Max(0F, this.Radius * (value - this.radialAxis.CenterValue) / (this.radialAxis.OuterValue - this.radialAxis.CenterValue));
		}

		/// <summary>
		/// Inverse of ValueToRadius, but without the clamp, so points beyond the circle give values
		/// past OuterValue. Example: Radius 200, range 0..10, a click 100 pixels from Center gives
		/// 5. The returned PolarPoint's Radius field therefore holds an axis value, not pixels, and
		/// its Angle is the ATan2 result converted from radians to degrees.
		/// </summary>
		public PolarPoint ToPolar(int x, int y)
		{
			double dx = (double)x - this.Center.X;
			double dy = (double)y - this.Center.Y;
			double distance = Math.Sqrt(dx * dx + dy * dy);
			float value = (float)(distance / this.Radius * (this.radialAxis.OuterValue - this.radialAxis.CenterValue) + this.radialAxis.CenterValue);
			return new Charting.PolarPoint((float)(S3.GUI.Static.ATan2(dx, dy) * 180.0 / Math.PI), value);
		}

		/// <summary>
		/// Same geometry as PointAt, except the distance comes from ValueToRadius, so values below
		/// CenterValue land on the center.
		/// </summary>
		public System.Drawing.PointF PointAtValue(float angle, float value)
		{
			double radians = (double)angle * Math.PI / 180.0;
			float distance = this.ValueToRadius(value);
			System.Drawing.PointF point = new System.Drawing.PointF((float)(this.Center.X + distance * Math.Cos(-radians)), (float)(this.Center.Y + distance * Math.Sin(-radians)));
			return point;
		}

		/// <summary>
		/// Converts the chart angle to a screen angle using the axis Orientation and Direction
		/// before placing the point.
		/// </summary>
		public System.Drawing.PointF PointAtChartAngle(float angle, float distance)
		{
			return this.PointAt(this.angularAxis.ToScreenAngle(angle), distance);
		}

		public System.Drawing.PointF PointAtChartValue(float angle, float value)
		{
			return this.PointAtValue(this.angularAxis.ToScreenAngle(angle), value);
		}

		/// <summary>
		/// Returns an empty string when no angular axis is set. Otherwise the angle is converted by
		/// ToLabelAngle and printed with no decimals; a ± is inserted only for a label of exactly
		/// 180 when SignedLabels is on and either WrapNegative is off or the raw angle lies
		/// strictly between 0 and 180.
		/// </summary>
		internal string FormatLabel(float angle)
		{
			if (this.angularAxis != null)
			{
				float labelAngle = this.angularAxis.ToLabelAngle(angle);
				if (this.angularAxis.SignedLabels && labelAngle == 180.0F && (!this.angularAxis.WrapNegative || angle > 0.0f && angle < 180.0f))
					return String.Format("{0}±{1:F0}{2}", this.angularAxis.MinorTickLength, labelAngle, this.angularAxis.MajorTickLength);
				return String.Format("{0}{1:F0}{2}", this.angularAxis.MinorTickLength, labelAngle, this.angularAxis.MajorTickLength);
			}
			return "";
		}
	}


	/// <summary>
	/// Pair returned by PolarPlot.ToPolar: Angle in degrees and Radius as an axis value.
	/// </summary>
	public struct PolarPoint
	{
		public float Angle;
		public float Radius;
		public PolarPoint(float angle, float radius)
		{
			this.Angle = angle;
			this.Radius = radius;
		}
	}



	/// <summary>
	/// Describes where angle 0 points (Orientation), which way angles grow (Direction) and how
	/// labels are signed. ToScreenAngle and ToLabelAngle are inverses modulo 360 for every
	/// orientation and direction: for Top/ClockWise, ToScreenAngle gives 90 − a and ToLabelAngle
	/// gives −(s − 90).
	/// </summary>
	public class AngularAxis : Charting.AxisTickStyle
	{
		#region private variables
		private bool wrapNegative;
		private bool signedLabels;
		private S3.GUI.GeoOrientation orientation = S3.GUI.GeoOrientation.Right;
		private S3.GUI.PolarDirection direction = S3.GUI.PolarDirection.CounterClockWise;
		/// <summary>
		/// This default combination is the one IsDefault compares against, so the two must change
		/// together.
		/// </summary>
		private S3.GUI.ChartIntervals intervals = S3.GUI.ChartIntervals.Degrees15 | S3.GUI.ChartIntervals.Degrees30 | S3.GUI.ChartIntervals.Degrees45 | S3.GUI.ChartIntervals.Degrees90;
		#endregion private variables



		#region constructors
		public AngularAxis()
			: base()
		{
		}

		public AngularAxis(S3.GUI.GeoOrientation orientation, S3.GUI.PolarDirection direction)
			: this()
		{
			this.direction = direction;
			this.orientation = orientation;
		}

		public AngularAxis(S3.GUI.GeoOrientation orientation, S3.GUI.PolarDirection direction, S3.GUI.ChartIntervals intervals, bool wrapNegative, bool signedLabels, string suffix,
			string prefix, string minLabelWidthText, int majorTickLength, int mediumTickLength, int minorTickLength, bool showGridLines)
			: base(suffix, prefix, minLabelWidthText, majorTickLength, mediumTickLength, minorTickLength, showGridLines)
		{
			this.direction = direction;
			this.orientation = orientation;
			this.wrapNegative = wrapNegative;
			this.signedLabels = signedLabels;
			this.intervals = intervals;
		}
		#endregion constructors



		#region public methods
		/// <summary>
		/// Turns a screen angle back into the angle shown on the label. Example: Top,
		/// CounterClockWise, screen 90 gives 90 − 90 = 0. Adding 720 before % 360 keeps the result
		/// in 0..360 for any input above −720. With SignedLabels on, results above 180 are shifted
		/// down, so 270 becomes −90. A result of exactly 180 stays 180, except that it becomes −180
		/// when WrapNegative is on and the axis is Left/CounterClockWise or Right/ClockWise. The
		/// empty else ties the following else to the WrapNegative test.
		/// </summary>
		public float ToLabelAngle(float angle)
		{
			// we have to levorotate by different angles and take the mirrored geometric origin into account....
			float result = 0F;
			float sign = this.Direction == S3.GUI.PolarDirection.CounterClockWise ? 1F : -1F;
			switch (this.Orientation)
			{
				case S3.GUI.GeoOrientation.Top: result = sign * (angle - 90F); break;
				case S3.GUI.GeoOrientation.Right: result = sign * (angle); break;
				case S3.GUI.GeoOrientation.Bottom: result = sign * (angle + 90F); break;
				case S3.GUI.GeoOrientation.Left: result = sign * (angle + 180F); break;
			}
			result = (720F + result) % (360F);
			if (this.SignedLabels)
				if (this.wrapNegative && result == 180F)
					if ((this.Orientation == S3.GUI.GeoOrientation.Left && this.Direction == S3.GUI.PolarDirection.CounterClockWise) ||
						(this.Orientation == S3.GUI.GeoOrientation.Right && this.Direction == S3.GUI.PolarDirection.ClockWise))
						result = -180F;
					else
					{ }
				else if (result > 180F)
					result -= 360F;
			return result;
		}

		/// <summary>
		/// Example: Top, ClockWise, chart 90 gives −90 + 90 = 0, pointing right. Bottom,
		/// CounterClockWise, chart 0 gives −90, which the 720 wrap turns into 270, pointing down.
		/// </summary>
		public float ToScreenAngle(float angle)
		{
			// we have to levorotate by different angles and take the mirrored geometric origin into account....
			float result = 0F;
			float sign = this.Direction == S3.GUI.PolarDirection.CounterClockWise ? 1F : -1F;
			switch (this.Orientation)
			{
				case S3.GUI.GeoOrientation.Top: result = sign * (angle) + 90F; break;
				case S3.GUI.GeoOrientation.Right: result = sign * (angle); break;
				case S3.GUI.GeoOrientation.Bottom: result = sign * (angle) - 90F; break;
				case S3.GUI.GeoOrientation.Left: result = sign * (angle) - 180F; break;
			}
			result = (720F + result) % (360F);
			return result;
		}

		/// <summary>
		/// Aligns a label so it extends away from the circle at its tick. Screen angles below 90 or
		/// above 270 (the right half) get Near, so the text runs rightward; exactly 90 or 270 get
		/// Center; the left half gets Far. Vertically, 0 and 180 are centered, angles between 0 and
		/// 180 (the upper half) get Far so the text sits above the anchor, and the rest get Near. A
		/// new StringFormat is returned on each call, and the caller owns and disposes it.
		/// </summary>
		public System.Drawing.StringFormat CreateLabelFormat(float angle)
		{
			float screenAngle = this.ToScreenAngle(angle);
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			if ((screenAngle < 90F) || (screenAngle > 270F))
				format.Alignment = StringAlignment.Near;
			else if (screenAngle == 90F || screenAngle == 270F)
				format.Alignment = StringAlignment.Center;
			else
				format.Alignment = StringAlignment.Far;

			if (screenAngle == 0F || screenAngle == 180F)
				format.LineAlignment = StringAlignment.Center;
			else if (screenAngle > 0F && screenAngle < 180F)
				format.LineAlignment = StringAlignment.Far;
			else
				format.LineAlignment = StringAlignment.Near;
			return format;
		}

		/// <summary>
		/// A single power-of-two value maps to a step in degrees: 1→10, 2→15, 4→30, 8→45, 16→60 and
		/// 32→90. Any other value, including a combination of several bits, also yields 90.
		/// </summary>
		internal int GetTickInterval(int intervals)
		{
			switch (intervals)
			{
				case 1: return 10;
				case 2: return 15;
				case 4: return 30;
				case 8: return 45;
				case 16: return 60;
				case 32: return 90;
				default: return 90;
			}
		}

		/// <summary>
		/// As in the base, true means that a setting differs from its default; PolarChartControl
		/// then serializes the axis. Signed labels count as a setting too.
		/// </summary>
		public override bool IsDefault()
		{
			// Returns false only when the base returns false, direction, orientation and intervals
			// equal the field initializers, and both WrapNegative and SignedLabels are off. Every
			// other combination returns true.
			bool isDefault = base.IsDefault();
			if (!isDefault)
				if (this.direction == S3.GUI.PolarDirection.CounterClockWise && this.orientation == S3.GUI.GeoOrientation.Right)
					if (this.intervals == (S3.GUI.ChartIntervals.Degrees15 | S3.GUI.ChartIntervals.Degrees30 | S3.GUI.ChartIntervals.Degrees45 | S3.GUI.ChartIntervals.Degrees90))
						return this.wrapNegative || this.signedLabels;
			return true;
		}
		#endregion public methods



		#region public properties
		/// <summary>
		/// The editor attribute lets the designer edit the combinable interval flags as a set of
		/// check boxes.
		/// </summary>
		[System.ComponentModel.Editor(typeof(Charting.FlagsEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public S3.GUI.ChartIntervals Intervals
		{
			get { return this.intervals; }
			set { this.intervals = value; }
		}

		[System.ComponentModel.Description("When true, angles are labeled from -180°..180°, otherwise 0°..360°")]
		[System.ComponentModel.DefaultValue(false)]
		public bool SignedLabels
		{
			get { return this.signedLabels; }
			set { this.signedLabels = value; }
		}

		public S3.GUI.GeoOrientation Orientation
		{
			get { return this.orientation; }
			set { this.orientation = value; }
		}

		public S3.GUI.PolarDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}

		public bool WrapNegative
		{
			get { return this.wrapNegative; }
			set { this.wrapNegative = value; }
		}
		#endregion public properties

		#region overrides
		/// <summary>
		/// Example: the default axis prints "Right; CounterClockWise".
		/// </summary>
		public override string ToString()
		{
			return this.orientation.ToString() + "; " + this.direction.ToString();
		}
		#endregion overrides
	}

	/// <summary>
	/// Holds the value range mapped onto the plot radius, CenterValue at the middle and OuterValue
	/// at the rim, together with the sides that carry labels. The default range is 0..10, labeled
	/// on Left and Right. The property setters and SetRange keep the two ends of the range from
	/// being equal.
	/// </summary>
	public class RadialAxis : Charting.AxisTickStyle
	{
		#region private variables
		private float centerValue;
		private float outerValue = 10F;
		private System.Windows.Forms.AnchorStyles labelAxes = AnchorStyles.Left | AnchorStyles.Right;
		#endregion private variables

		#region constructors
		public RadialAxis()
			: base()
		{
		}

		public RadialAxis(float centerValue, float outerValue, System.Windows.Forms.AnchorStyles labelAxes)
		{
			this.centerValue = centerValue;
			this.outerValue = outerValue;
			this.labelAxes = labelAxes;
		}

		public RadialAxis(float centerValue, float outerValue, System.Windows.Forms.AnchorStyles labelAxes, string suffix,
			string prefix, string minLabelWidthText, int majorTickLength, int mediumTickLength, int minorTickLength, bool showGridLines)
			: base(suffix, prefix, minLabelWidthText, majorTickLength, mediumTickLength, minorTickLength, showGridLines)
		{
			this.centerValue = centerValue;
			this.outerValue = outerValue;
			this.labelAxes = labelAxes;
		}

		#endregion constructors


		#region overrides
		public override string ToString()
		{
			return String.Format("{0}; {1}", centerValue, outerValue);
		}
		#endregion overrides


		#region public properties
		[System.ComponentModel.Description("Labels on what Axis?")]
		public System.Windows.Forms.AnchorStyles LabelAxes
		{
			get { return this.labelAxes; }
			set { this.labelAxes = value; }
		}

		[System.ComponentModel.DefaultValue(0F)]
		[System.ComponentModel.Description("Value in the center of the circle")]
		public float CenterValue
		{
			get { return this.centerValue; }
			// A value equal to OuterValue is ignored without any error, which keeps the range
			// width used as a divisor in PolarPlot nonzero.
			set
			{
				if (this.outerValue != value) this.centerValue = value;
			}
		}

		/// <summary>
		/// Sets both ends together, which is needed when the new center equals the current outer
		/// value. Example: to flip 0..10 into 10..0, assigning CenterValue = 10 first would be
		/// ignored, but SetRange(10, 0) succeeds. Equal arguments throw ArgumentException before
		/// either field changes.
		/// </summary>
		public void SetRange(float center, float outer)
		{
			if (center != outer) this.centerValue = center;
			else throw new ArgumentException("centerValue and outerValue cannot have the same value.");
			this.outerValue = outer;
		}

		[System.ComponentModel.Description("Value at the full radius of the circle")]
		[System.ComponentModel.DefaultValue(10F)]
		public float OuterValue
		{
			get { return this.outerValue; }
			// Mirrors the CenterValue rule: a value equal to the current center is silently
			// ignored.
			set
			{
				if (this.centerValue != value) this.outerValue = value;
			}
		}

		/// <summary>
		/// True whenever the label sides differ from the Left|Right pair set by the field
		/// initializer; IsDefault uses it.
		/// </summary>
		bool HasCustomLabelAxes()
		{
			return (this.labelAxes != (AnchorStyles.Left | AnchorStyles.Right));
		}

		void SetDefaultLabelAxes()
		{
			this.LabelAxes = AnchorStyles.Left | AnchorStyles.Right;
		}

		/// <summary>
		/// Returns false only when the base returns false, the range is exactly 0..10, and the
		/// label sides are still Left|Right. Otherwise it returns true.
		/// </summary>
		public override bool IsDefault()
		{
			bool isDefault = base.IsDefault();
			if (!isDefault)
				if (this.centerValue == 0 && this.outerValue == 10)
					return this.HasCustomLabelAxes();
			return true;
		}
		#endregion public properties
	}

	/// <summary>
	/// Carries one mouse event mapped onto the plot. IsHit is computed once in the constructor from
	/// Path.IsVisible(Location), so Path must not be null. Changing the public Path or Location
	/// fields later does not update IsHit.
	/// </summary>
	public class PolarHitEventArgs : EventArgs
	{
		public MouseEventArgs Mouse;
		public float Angle;
		public float Radius;
		public System.Drawing.Point Location;
		public ChartMouseButtonState Element;
		public GraphicsPath Path;
		public System.Drawing.Rectangle Bounds;
		bool isHit;

		public PolarHitEventArgs(ChartMouseButtonState element, MouseEventArgs mouse, System.Drawing.Point location, GraphicsPath path, System.Drawing.Rectangle bounds, float angle, float radius)
		{
			this.Element = element;
			this.Mouse = mouse;
			this.Location = location;
			this.Path = path;
			this.Bounds = bounds;
			this.Angle = angle;
			this.Radius = radius;
			this.isHit = this.Path.IsVisible(this.Location);
		}

		public bool IsHit
		{
			get { return this.isHit; }
		}
	}
}

namespace S3.GUI
{
	/// <summary>
	/// Designer component that forwards paint requests to its LayerPaint2 subscribers. LayerPaint2
	/// is marked as the default event, so the designer opens that event first.
	/// </summary>
	[Serializable, System.ComponentModel.DefaultEvent("LayerPaint2")]
	public class PolarLayer : System.ComponentModel.Component
	{
		#region private variables
		private bool visible;
		private Charting.GridMovedHandler LayerPaint;
		private S3.GUI.PolarLayerType layerType;
		private System.ComponentModel.IContainer components;
		#endregion private variables



		#region events
		public event Charting.GridMovedHandler LayerPaint2
		{
			// Synchronized instance accessors lock on the layer itself, so adding and removing
			// handlers from several threads cannot interleave.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				LayerPaint += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				LayerPaint -= value;
			}
		}
		#endregion events



		#region constructors
		public PolarLayer()
		{
			this.visible = true;
			this.layerType = S3.GUI.PolarLayerType.Independent;
			this.InitializeComponent();
		}

		/// <summary>
		/// Adding the layer to the container means it is disposed along with that container.
		/// </summary>
		public PolarLayer(System.ComponentModel.IContainer container)
			: this()
		{
			container.Add(this);
		}
		#endregion constructors



		#region public properties 
		/// <summary>
		/// When false, RaisePaint returns without calling any handler.
		/// </summary>
		[System.ComponentModel.Description("Bestimmt, ob der Layer gezeichnet wird oder nicht")]
		[System.ComponentModel.DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
					this.visible = value;
			}
		}

		[System.ComponentModel.Description("Typ des Layers: Plot (geclipped) oder Independent")]
		[System.ComponentModel.DefaultValue(S3.GUI.PolarLayerType.Independent)]
		public S3.GUI.PolarLayerType LayerType
		{
			get { return this.layerType; }
			set
			{
				if (this.layerType != value)
					this.layerType = value;
			}
		}
		#endregion public properties



		#region public methods
		/// <summary>
		/// Does nothing while the layer is hidden or has no subscribers; otherwise every handler
		/// runs synchronously on the calling thread, in subscription order.
		/// </summary>
		public virtual void RaisePaint(Charting.PolarPaintEventArgs args)
		{
			if (visible)
				if (this.LayerPaint != null)
					this.LayerPaint(this, args);
		}
		#endregion public methods



		#region overrides
		/// <summary>
		/// Disposes the private container created in InitializeComponent before the base component
		/// is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}
		#endregion overrides

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}

}

namespace Charting
{
	/// <summary>
	/// Bundles the Graphics to draw on with the PolarPlot whose methods convert angles and values
	/// to pixels.
	/// </summary>
	public class PolarPaintEventArgs : EventArgs
	{
		public System.Drawing.Graphics Canvas;
		public PolarPlot Plot;

		public PolarPaintEventArgs(System.Drawing.Graphics canvas, PolarPlot plot)
		{
			this.Canvas = canvas;
			this.Plot = plot;
		}
	}
}

namespace Charting
{
	public class RgbToHslConverter
	{
		/// <summary>
		/// Example: pure red (255,0,0) gives max 1, min 0 and delta 1, so lightness 0.5, hue 0 and
		/// saturation 1/(2·0.5) = 1. For greys delta is 0, so Hue and Saturation keep their default
		/// of 0.
		/// </summary>
		public Charting.HslColor ToHsl(Color color)
		{
			Charting.HslColor hsl = new Charting.HslColor();
			Charting.RgbColor rgb = this.ToRgb(color);
			decimal max = Math.Max(Math.Max(rgb.Red, rgb.Green), rgb.Blue);
			decimal min = Math.Min(Math.Min(rgb.Red, rgb.Green), rgb.Blue);
			decimal delta = max - min;
			hsl.Lightness = this.GetLightness(max, min);
			if (delta != 0)
			{
				hsl.Hue = this.GetHue(rgb, max, delta);
				hsl.Saturation = this.GetSaturation(hsl.Lightness, delta);
			}
			return hsl;
		}

		/// <summary>
		/// Scales each 0..255 byte into a 0..1 decimal; alpha is dropped.
		/// </summary>
		private Charting.RgbColor ToRgb(Color color)
		{
			Charting.RgbColor rgb = new RgbColor();
			rgb.Red = (decimal)color.R / 255m;
			rgb.Green = (decimal)color.G / 255m;
			rgb.Blue = (decimal)color.B / 255m;
			return rgb;
		}

		private decimal GetLightness(decimal max, decimal min)
		{
			return (max + min) / 2;
		}

		/// <summary>
		/// The sector is chosen by which channel holds the maximum and can be negative. Example:
		/// (1, 0, 0.5) gives (0 − 0.5)/1 = −0.5, and adding 6 before % 6 gives 5.5, that is 330
		/// degrees. Green as the maximum adds 2, so (0,1,0) gives 120.
		/// </summary>
		private decimal GetHue(Charting.RgbColor rgb, decimal max, decimal delta)
		{
			decimal sector;
			if (rgb.Red == max)
				sector = (rgb.Green - rgb.Blue) / delta;
			else if (rgb.Green == max)
				sector = (rgb.Blue - rgb.Red) / delta + 2m;
			else
				sector = (rgb.Red - rgb.Green) / delta + 4m;
			return 60m * ((sector + 6m) % 6m);
		}

		/// <summary>
		/// Called only when delta is not 0, so lightness is then above 0 and below 1, and neither
		/// divisor can be zero.
		/// </summary>
		private decimal GetSaturation(decimal lightness, decimal delta)
		{
			if (lightness <= 0.5m)
				return delta / (2 * lightness);
			else
				return delta / (2m - 2m * lightness);
		}
	}

	public class HslColor
	{
		private decimal lightness;
		public decimal Hue;
		public decimal Saturation;

		public decimal Lightness
		{
			get { return this.lightness; }
			set
			{
				// The range check happens after the comparison, so every stored value lies in 0..1
				// and out-of-range inputs are clamped to the nearest end.
				if (this.lightness != value)
					this.lightness = Math.Max(0m, Math.Min(1m, value));
			}
		}
	}

	public class HslToRgbConverter
	{
		public Color ToColor(Charting.HslColor hsl)
		{
			Charting.RgbColor rgb = new Charting.RgbColor();
			if (hsl.Saturation == 0) // it's a shade of grey
				rgb.Red = rgb.Green = rgb.Blue = hsl.Lightness;
			else
				rgb = this.ToRgb(hsl);
			return rgb.ToColor();
		}

		/// <summary>
		/// Because % binds before +, the red and blue offsets are exactly +1/3 and −1/3;
		/// HueToChannel then wraps them into 0..1. Example: hue 0, S 1, L 0.5 gives upper 1 and
		/// lower 0. Red gets 1/3, which falls in the upper plateau and gives 1. Green gets 0, which
		/// gives 0. Blue gets −1/3, which wraps to 2/3 and gives the lower value 0. The result is
		/// pure red.
		/// </summary>
		private Charting.RgbColor ToRgb(Charting.HslColor hsl)
		{
			decimal hue = hsl.Hue / 360m;
			decimal upper = hsl.Lightness + hsl.Saturation - hsl.Lightness * hsl.Saturation;
			if (hsl.Lightness < 0.5m)
				upper = hsl.Lightness * (1 + hsl.Saturation);
			decimal lower = 2m * hsl.Lightness - upper;
			Charting.RgbColor rgb = new Charting.RgbColor();
			rgb.Red = this.HueToChannel(lower, upper, hue + 1 / 3m % 1m);
			rgb.Green = this.HueToChannel(lower, upper, hue);
			rgb.Blue = this.HueToChannel(lower, upper, hue - 1 / 3m % 1m);
			return rgb;
		}

		private decimal HueToChannel(decimal lower, decimal upper, decimal hue)
		{
			// Adding 1 before % 1 maps inputs between −1 and 2 into 0..1, which covers the ±1/3
			// offsets for any Hue in 0..360.
			hue = (hue + 1m) % 1m;
			/* 0 - 1/6 := increase linear from lower to upper */
			if (hue * 6m < 1m)
				return lower + (upper - lower) * 6 * hue;
			/* 1/6 - 1/2 := upper */
			if (hue * 2m < 1)
				return upper;
			/* 1/2 - 2/3 := decrease linear from upper to lower */
			if (hue * 3m < 2)
				return lower + (upper - lower) * (2 / 3m - hue) * 6;
			/* 2/3 - 1 := lower */
			return lower;
		}
	}

	public class RgbColor
	{
		public decimal Red;
		public decimal Green;
		public decimal Blue;

		public Color ToColor()
		{
			// Math.Round on a decimal rounds halves to the even number. Channels outside 0..1
			// produce values outside 0..255, and Color.FromArgb throws ArgumentException for
			// those.
			int red = (int)Math.Round(this.Red * 255);
			int green = (int)Math.Round(this.Green * 255);
			int blue = (int)Math.Round(this.Blue * 255);
			return Color.FromArgb(
				255,
				red, green, blue);
		}
	}
}

namespace Charting
{
	/// <summary>
	/// Label that paints its text turned a quarter turn, with an option to size its height to the
	/// text length. In TextDirection, Hidden rotates the text by 270 degrees, so it reads bottom to
	/// top, and Visible rotates it by 90 degrees, so it reads top to bottom; any other value
	/// applies no rotation.
	/// </summary>
	public class RotatedLabel : System.Windows.Forms.Label
	{
		#region private variables
		private Charting.Visibility direction;
		private bool autoHeight;
		/// <summary>
		/// Set while updateHeight assigns Height, so the SetBoundsCore call that the assignment
		/// triggers does not start a nested update.
		/// </summary>
		private bool updating;
		private System.ComponentModel.IContainer components;
		#endregion private variables

		#region constructors
		public RotatedLabel()
		{
			// Turned off so the base Label does not size itself by the text's horizontal width.
			this.AutoSize = false;
			this.InitializeComponent();
		}
		#endregion constructors

		#region public properties
		[System.ComponentModel.DefaultValue(Charting.Visibility.Hidden)]
		[System.ComponentModel.Category("Rotated Label")]
		[System.ComponentModel.Description("Direction of the Text")]
		public Charting.Visibility TextDirection
		{
			get { return this.direction; }
			set
			{
				Charting.Visibility oldValue = this.direction;
				Charting.Visibility newValue = value;
				if (oldValue != newValue)
				{
					direction = value;
					this.Invalidate();
				}
			}
		}

		public bool AutoHeight
		{
			get { return this.autoHeight; }
			set
			{
				bool oldValue = this.autoHeight;
				bool newValue = value;
				if (oldValue != newValue)
				{
					this.autoHeight = value;
					this.updateHeight();
				}
			}
		}
		#endregion public properties

		#region properrty handlers
		/// <summary>
		/// Since the text runs vertically, the text's width becomes the label's height. The
		/// updating flag is set only inside the autoHeight branch, around the Height assignment
		/// that calls back into SetBoundsCore.
		/// </summary>
		protected virtual void updateHeight()
		{
			if (autoHeight)
			{
				RotatedLabel label = this;
				bool isUpdating = true;
				label.updating = isUpdating;
				System.Drawing.Size textSize = S3.GUI.Static.GetStringSize(this.Text, this.Font);
				if (this.Height != textSize.Width)
					this.Height = textSize.Width;
				updating = false;
			}
		}
		#endregion property handlers

		#region Events
		/// <summary>
		/// After the base applies the new bounds, the height is recomputed when AutoSize is on and
		/// no update is already running. updateHeight itself acts only when AutoHeight is also
		/// true.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			if (this.AutoSize)
				if (!updating) updateHeight();
		}

		/// <summary>
		/// Picks an anchor point on the label's edge or center from TextAlign, moves the drawing
		/// origin there, rotates it, and draws the text at (0,0) so the StringFormat aligns the
		/// text around the anchor. After RotateTransform(270) the text's x axis points up the
		/// screen; after 90 it points down. Width/2 and Height/2 are integer divisions. The brush
		/// is disposed by the using block.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.ForeColor))
			{
				System.Drawing.Size textSize = S3.GUI.Static.GetStringSize(this.Text, this.Font);
				System.Drawing.StringFormat format;
				System.Drawing.PointF origin;
				switch (this.TextAlign)
				{
					case ContentAlignment.BottomCenter:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatLeftCenter : S3.GUI.Static.StringFormatRightCenter;
						origin = new System.Drawing.PointF(this.Width / 2, this.Height);
						break;
					case ContentAlignment.BottomLeft:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatLeftTop : S3.GUI.Static.StringFormatRightBottom;
						origin = new System.Drawing.PointF(0, this.Height);
						break;
					case ContentAlignment.BottomRight:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatLeftBottom : S3.GUI.Static.StringFormatRightTop;
						origin = new System.Drawing.PointF(this.Width, this.Height);
						break;
					case ContentAlignment.MiddleCenter:
						format = S3.GUI.Static.StringFormatCenterCenter;
						origin = new System.Drawing.PointF(this.Width / 2, this.Height / 2);
						break;
					case ContentAlignment.MiddleLeft:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatCenterTop : S3.GUI.Static.StringFormatCenterBottom;
						origin = new System.Drawing.PointF(0, this.Height / 2);
						break;
					case ContentAlignment.MiddleRight:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatCenterBottom : S3.GUI.Static.StringFormatCenterTop;
						origin = new System.Drawing.PointF(this.Width, this.Height / 2);
						break;
					case ContentAlignment.TopCenter:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatRightCenter : S3.GUI.Static.StringFormatLeftCenter;
						origin = new System.Drawing.PointF(this.Width / 2, 0);
						break;
					case ContentAlignment.TopLeft:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatRightTop : S3.GUI.Static.StringFormatLeftBottom;
						origin = new System.Drawing.PointF(0, 0);
						break;
					case ContentAlignment.TopRight:
						format = this.TextDirection == Charting.Visibility.Hidden ? S3.GUI.Static.StringFormatRightBottom : S3.GUI.Static.StringFormatLeftTop;
						origin = new System.Drawing.PointF(this.Width, 0);
						break;
					default:
						format = S3.GUI.Static.StringFormatCenterCenter;
						origin = new System.Drawing.PointF();
						break;
				}
				e.Graphics.TranslateTransform(origin.X, origin.Y);
				switch (this.TextDirection)
				{
					case Charting.Visibility.Hidden:
						e.Graphics.RotateTransform(270F);
						break;
					case Charting.Visibility.Visible:
						e.Graphics.RotateTransform(90F);
						break;
				}
				e.Graphics.DrawString(this.Text, this.Font, brush, 0F, 0F, format);
			}
		}
		#endregion Events

		#region overrides
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}
		#endregion overrides


		/// <summary>
		/// Gives the control a designer name and a starting size of 140×150 pixels.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "RotatedLabel";
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(140, 150);
			this.ResumeLayout(false);
		}
	}
}
