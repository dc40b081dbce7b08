/*
 * Maps points between a world-coordinate rectangle and a pixel surface, choosing per-axis scale
 * factors and pixel offsets from the alignment kind, the anchor brush and the margins. Changes to
 * bounds, pixel area, anchor, scales or alignment go through OnChanged, which reruns UpdateScales
 * and refreshes Extents. The public conversion methods combine an IMapping with ToPixels and then
 * ApplyOrigin, which flips y for a bottom-left origin. Transformed is raised only when a scale
 * factor actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using S4.Core;
using s4dtg;
using Figure = S4.Core.Point2D;
using Extent = Geometry.ViewBounds;
using RenderContext = s4dtg.Alignment2;
using Margins = System.Drawing.Printing.Margins;

namespace ChartEditor
{
	public class PlotViewport : ITransformable
	{
		/// <summary>
		/// Add and remove swap the delegate with a compare-exchange loop. If another thread
		/// replaced the handler list between the read and the swap, the loop retries with the newer
		/// list, so no subscription is lost.
		/// </summary>
		public event Action Transformed
		{
			add
			{
				Action action = this.transformed;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange<Action>(ref this.transformed, value2, action2);
				}
				while (action != action2);
			}

			remove
			{
				Action action = this.transformed;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange<Action>(ref this.transformed, value2, action2);
				}
				while (action != action2);
			}
		}

		public ViewBounds Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		public Margins Alignment2
		{
			get
			{
				return this.margins;
			}

			set
			{
				this.margins = value;
				// Rebuilds the pixel area from the new margins; recomputing the scales relies on
				// pixelArea's Changed event, which the constructor wires to OnChanged.
				this.UpdatePixelArea();
			}
		}

		/// <summary>
		/// Pair of total pixel width and height, not a position; UpdatePixelArea subtracts the
		/// margins from it.
		/// </summary>
		public Tuple<int, int> Offset
		{
			get
			{
				return new Tuple<int, int>(this.pixelWidth, this.pixelHeight);
			}

			set
			{
				this.pixelWidth = value.Item1;
				this.pixelHeight = value.Item2;
				this.UpdatePixelArea();
			}
		}

		public Brush Fill
		{
			get
			{
				return this.anchor;
			}

			set
			{
				this.anchor = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// Horizontal pixels per world unit, used only when the alignment kind leaves the
		/// horizontal axis Near (None or FixedHorizontal).
		/// </summary>
		public double Scale
		{
			get
			{
				return this.scaleHorizontal;
			}

			set
			{
				this.scaleHorizontal = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// Reads and writes scaleVertical, which is used as the vertical factor only when the
		/// vertical alignment is Near (None or FixedVertical).
		/// </summary>
		public double Rotation
		{
			get
			{
				return this.scaleVertical;
			}

			set
			{
				this.scaleVertical = value;
				this.OnChanged();
			}
		}

		public AlignmentKind Pivot
		{
			get
			{
				return this.alignmentKind;
			}

			set
			{
				this.alignmentKind = value;
				this.OnChanged();
			}
		}

		public double Width
		{
			get
			{
				return this.horizontalFactor;
			}

			private set
			{
				this.horizontalFactor = value;
			}
		}

		public double Height
		{
			get
			{
				return this.verticalFactor;
			}

			private set
			{
				this.verticalFactor = value;
			}
		}

		public Extent Extents
		{
			get
			{
				return this.extents;
			}
		}

		/// <summary>
		/// Inverts ToPixels without the origin flip. With Bounds.Min.X 0, Width 2 and offsetX 10,
		/// pixel x 30 gives 0 + (30 - 10) / 2 = 10. A zero factor yields an infinite or NaN
		/// coordinate.
		/// </summary>
		public Figure Normalize(Figure point)
		{
			double x = this.Bounds.Min.X + 1.0 / this.Width * (point.X - this.offsetX);
			double y = this.Bounds.Min.Y + 1.0 / this.Height * (point.Y - this.offsetY);
			return new Figure(x, y);
		}

		/// <summary>
		/// Converts a length into pixels. Data lengths use the smaller of the two factors, so one
		/// length gives the same pixel size on both axes. Pixel lengths pass through unchanged, and
		/// Physical lengths are multiplied by MetricUnits.DotsPerInch and 39.37007874015748. Any
		/// other context throws NotImplementedException.
		/// </summary>
		public double ScaleValue(double value, RenderContext context)
		{
			RenderContext renderContext = context;
			double result;
			switch (renderContext)
			{
			case RenderContext.Data:
				result = value * Math.Min(this.Width, this.Height);
				break;
			case RenderContext.Pixel:
				result = value;
				break;
			case RenderContext.Physical:
				result = value * (MetricUnits.DotsPerInch * 39.37007874015748);
				break;
			default:
				throw new NotImplementedException();
			}
			return result;
		}

		/// <summary>
		/// Data points are mapped and converted whole. Physical and Pixel points are offsets added
		/// to the pixel position of the mapped default point; Physical offsets are first scaled as
		/// in ScaleValue. The offset is added before ApplyOrigin, so with a bottom-left origin a
		/// positive y offset ends up at a smaller y.
		/// </summary>
		public Figure ApplyRule(Figure value, IMapping mapping, RenderContext context)
		{
			RenderContext renderContext = context;
			Figure result;
			switch (renderContext)
			{
			case RenderContext.Data:
			{
				Figure mapped = mapping.Map(value);
				result = this.ToPixels(mapped);
				break;
			}
			case RenderContext.Physical:
			{
				Figure origin = mapping.Map(default(Figure));
				Figure originPixels = this.ToPixels(origin);
				Figure offset = value * (MetricUnits.DotsPerInch * 39.37007874015748);
				result = originPixels + offset;
				break;
			}
			case RenderContext.Pixel:
			{
				Figure origin = mapping.Map(default(Figure));
				result = this.ToPixels(origin) + value;
				break;
			}
			default:
				throw new NotImplementedException();
			}
			return this.ApplyOrigin(result);
		}

		/// <summary>
		/// Scales a physical offset to pixels, then hands it to Stretch, which turns it back into
		/// world units before mapping.
		/// </summary>
		public Figure Align(Figure value, IMapping mapping)
		{
			Figure scaled = new Figure(this.ScaleValue(value.X, RenderContext.Physical), this.ScaleValue(value.Y, RenderContext.Physical));
			return this.Stretch(scaled, mapping);
		}

		/// <summary>
		/// Treats value as a world-unit offset from the mapped default point, then converts the sum
		/// to pixels and applies the origin.
		/// </summary>
		public Figure Distribute(Figure value, IMapping mapping)
		{
			Figure shifted = mapping.Map(default(Figure)) + value;
			Figure pixels = this.ToPixels(shifted);
			return this.ApplyOrigin(pixels);
		}

		public Figure Stretch(Figure value, IMapping mapping)
		{
			// Dividing by the factors turns a pixel length into world units, and ToPixels
			// multiplies by them again after mapping. An identity mapping therefore returns offset
			// + value - factor * Bounds.Min before the flip.
			Figure unscaled = new Figure(value.X / this.Width, value.Y / this.Height);
			Figure mapped = mapping.Map(unscaled);
			return this.ApplyOrigin(this.ToPixels(mapped));
		}

		/// <summary>
		/// Defaults are a world of 0..100 on both axes, a Center anchor, unit scales, Stretch
		/// alignment, a 100 by 100 pixel surface, no margins and a bottom-left pixel origin.
		/// </summary>
		public PlotViewport() : this(new BoundingBox(new Figure(0.0, 0.0), new Figure(100.0, 100.0)), Brush.Center, 1.0, 1.0, AlignmentKind.Stretch, 100, 100, new Margins(0, 0, 0, 0), Brush.BottomLeft)
		{
		}

		public PlotViewport(BoundingBox worldBounds, Brush anchor, double scaleHorizontal, double scaleVertical, AlignmentKind alignmentKind, int pixelWidth, int pixelHeight, Margins margins, Brush pixelOrigin)
		{
			// Pixel size and margins are assigned before UpdatePixelArea reads them, and the
			// anchor table is built before any OnChanged call can reach GetAnchors.
			this.pixelOrigin = pixelOrigin;
			this.pixelWidth = pixelWidth;
			this.pixelHeight = pixelHeight;
			this.margins = margins;
			// Splits each of the nine Brush positions into a horizontal and a vertical EdgeAnchor:
			// left or top is Start, center or middle is Center, right or bottom is End. A brush
			// outside this table makes GetAnchors throw KeyNotFoundException.
			this.anchorsByOrigin = new Dictionary<Brush, PlotViewport.AxisModePair>
			{
				{
					Brush.TopLeft,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Start, PlotViewport.EdgeAnchor.Start)
				},
				{
					Brush.MiddleLeft,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Start, PlotViewport.EdgeAnchor.Center)
				},
				{
					Brush.BottomLeft,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Start, PlotViewport.EdgeAnchor.End)
				},
				{
					Brush.TopCenter,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Center, PlotViewport.EdgeAnchor.Start)
				},
				{
					Brush.Center,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Center, PlotViewport.EdgeAnchor.Center)
				},
				{
					Brush.BottomCenter,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.Center, PlotViewport.EdgeAnchor.End)
				},
				{
					Brush.TopRight,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.End, PlotViewport.EdgeAnchor.Start)
				},
				{
					Brush.MiddleRight,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.End, PlotViewport.EdgeAnchor.Center)
				},
				{
					Brush.BottomRight,
					new PlotViewport.AxisModePair(PlotViewport.EdgeAnchor.End, PlotViewport.EdgeAnchor.End)
				}
			};
			// Wraps the world corners in a ViewBounds. Its Changed event, like pixelArea's, is
			// routed to OnChanged, so edits to either rectangle recompute scales and offsets.
			this.bounds = new ViewBounds(worldBounds.Min, worldBounds.Max);
			this.Bounds.Changed += this.OnChanged;
			this.pixelArea.Changed += this.OnChanged;
			this.UpdatePixelArea();
			this.anchor = anchor;
			this.scaleHorizontal = scaleHorizontal;
			this.scaleVertical = scaleVertical;
			this.alignmentKind = alignmentKind;
			// Runs the first full recalculation once the anchor, scales and alignment kind are
			// assigned.
			this.OnChanged();
		}

		private PlotViewport.AxisModePair GetAnchors()
		{
			return this.anchorsByOrigin[this.anchor];
		}

		/// <summary>
		/// Gives the per-axis Alignment for the current kind. With 200 by 100 pixels over a 100 by
		/// 100 world, the ratios are 2 and 1. Uniform then uses the minimum 1 on both axes,
		/// UniformToFill the maximum 2, Stretch keeps 2 and 1, UniformToWidth gives 2 on both, and
		/// UniformToHeight gives 1 on both. An unlisted kind throws KeyNotFoundException.
		/// </summary>
		private PlotViewport.AlignmentPair GetAlignments()
		{
			Dictionary<AlignmentKind, PlotViewport.AlignmentPair> table = new Dictionary<AlignmentKind, PlotViewport.AlignmentPair>();
			table.Add(AlignmentKind.Uniform, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Far, PlotViewport.Alignment.Far));
			table.Add(AlignmentKind.None, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Near, PlotViewport.Alignment.Near));
			table.Add(AlignmentKind.FixedHorizontal, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Near, PlotViewport.Alignment.Stretch));
			table.Add(AlignmentKind.FixedVertical, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Stretch, PlotViewport.Alignment.Near));
			table.Add(AlignmentKind.Stretch, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Stretch, PlotViewport.Alignment.Stretch));
			table.Add(AlignmentKind.UniformToWidth, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Stretch, PlotViewport.Alignment.Extent));
			table.Add(AlignmentKind.UniformToHeight, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Extent, PlotViewport.Alignment.Stretch));
			table.Add(AlignmentKind.UniformToFill, new PlotViewport.AlignmentPair(PlotViewport.Alignment.Middle, PlotViewport.Alignment.Middle));
			return table[this.alignmentKind];
		}

		/// <summary>
		/// Dispatches to the factor source for the alignment; the table holds lambdas, so only the
		/// chosen ratio is evaluated.
		/// </summary>
		private double GetScale(PlotViewport.Alignment alignment, PlotViewport.Axis axis)
		{
			Dictionary<PlotViewport.Alignment, Func<double>> table = new Dictionary<PlotViewport.Alignment, Func<double>>();
			table.Add(PlotViewport.Alignment.Stretch, () => this.RatioForAxis(axis));
			table.Add(PlotViewport.Alignment.Near, () => this.ScaleForAxis(axis));
			table.Add(PlotViewport.Alignment.Far, () => this.MinimumRatio());
			table.Add(PlotViewport.Alignment.Middle, () => this.MaximumRatio());
			table.Add(PlotViewport.Alignment.Extent, () => this.CrossRatioForAxis(axis));
			return table[alignment]();
		}

		/// <summary>
		/// Returns the other axis's ratio, so Extent on one axis copies the factor that Stretch
		/// gives the opposite axis.
		/// </summary>
		private double CrossRatioForAxis(PlotViewport.Axis axis)
		{
			PlotViewport.Axis currentAxis = axis;
			double result;
			if (currentAxis != PlotViewport.Axis.Horizontal)
			{
				result = this.pixelArea.Width / this.Bounds.Width;
			}
			else
			{
				result = this.pixelArea.Height / this.Bounds.Height;
			}
			return result;
		}

		private double MaximumRatio()
		{
			return Math.Max(this.pixelArea.Width / this.Bounds.Width, this.pixelArea.Height / this.Bounds.Height);
		}

		/// <summary>
		/// Each ratio divides the pixel-area size by the world size, so a zero-width or zero-height
		/// world gives infinity or NaN here and in the other ratio helpers.
		/// </summary>
		private double MinimumRatio()
		{
			return Math.Min(this.pixelArea.Width / this.Bounds.Width, this.pixelArea.Height / this.Bounds.Height);
		}

		private double ScaleForAxis(PlotViewport.Axis axis)
		{
			PlotViewport.Axis currentAxis = axis;
			double result;
			if (currentAxis != PlotViewport.Axis.Horizontal)
			{
				result = this.scaleVertical;
			}
			else
			{
				result = this.scaleHorizontal;
			}
			return result;
		}

		private double RatioForAxis(PlotViewport.Axis axis)
		{
			PlotViewport.Axis currentAxis = axis;
			double result;
			if (currentAxis != PlotViewport.Axis.Horizontal)
			{
				result = this.pixelArea.Height / this.Bounds.Height;
			}
			else
			{
				result = this.pixelArea.Width / this.Bounds.Width;
			}
			return result;
		}

		/// <summary>
		/// Finds the pixel position of Bounds.Min on one axis. Stretch, Far on the axis with the
		/// smaller ratio, and Middle on the axis whose ratio is not smaller all scale the world to
		/// fill the pixel span exactly, so they start at pixelStart; every other case is placed by
		/// the edge anchor. For example, Uniform with pixel x 0..200, world width 100 and factor 1
		/// is not on the smaller axis, so Center gives 100 - 1 * 100 / 2 = 50.
		/// </summary>
		private double GetOffset(PlotViewport.Alignment alignment, PlotViewport.EdgeAnchor edge, PlotViewport.Axis axis)
		{
			double boundsStart;
			double boundsEnd;
			double pixelStart;
			double pixelEnd;
			double factor;
			bool isSmaller;
			if (axis == PlotViewport.Axis.Horizontal)
			{
				boundsStart = this.Bounds.Min.X;
				boundsEnd = this.Bounds.Max.X;
				pixelStart = this.pixelArea.Min.X;
				pixelEnd = this.pixelArea.Max.X;
				factor = this.Width;
				isSmaller = this.IsHorizontalRatioSmaller();
			}
			else
			{
				boundsStart = this.Bounds.Min.Y;
				boundsEnd = this.Bounds.Max.Y;
				pixelStart = this.pixelArea.Min.Y;
				pixelEnd = this.pixelArea.Max.Y;
				factor = this.Height;
				isSmaller = this.IsVerticalRatioSmaller();
			}
			if (PlotViewport.IsStretch(alignment) || PlotViewport.IsFarOnSmallerAxis(alignment, isSmaller) || PlotViewport.IsMiddleOnLargerAxis(alignment, isSmaller))
			{
				return pixelStart;
			}
			double pixelCenter = (pixelStart + pixelEnd) / 2.0;
			double boundsExtent = boundsEnd - boundsStart;
			PlotViewport.EdgeAnchor edgeAnchor = edge;
			double result;
			switch (edgeAnchor)
			{
			case PlotViewport.EdgeAnchor.Start:
				result = pixelStart;
				break;
			case PlotViewport.EdgeAnchor.Center:
				result = pixelCenter - factor * boundsExtent / 2.0;
				break;
			case PlotViewport.EdgeAnchor.End:
				result = pixelEnd - factor * boundsExtent;
				break;
			default:
				throw new NotImplementedException();
			}
			return result;
		}

		/// <summary>
		/// The comparison is strict, so when both ratios are equal neither axis counts as smaller.
		/// </summary>
		private bool IsVerticalRatioSmaller()
		{
			return this.pixelArea.Height / this.Bounds.Height < this.pixelArea.Width / this.Bounds.Width;
		}

		private bool IsHorizontalRatioSmaller()
		{
			return this.pixelArea.Width / this.Bounds.Width < this.pixelArea.Height / this.Bounds.Height;
		}

		private static bool IsMiddleOnLargerAxis(PlotViewport.Alignment alignment, bool isSmaller)
		{
			return PlotViewport.IsMiddle(alignment) && !isSmaller;
		}

		private static bool IsFarOnSmallerAxis(PlotViewport.Alignment alignment, bool isSmaller)
		{
			return PlotViewport.IsFar(alignment) && isSmaller;
		}

		private static bool IsMiddle(PlotViewport.Alignment alignment)
		{
			return alignment == PlotViewport.Alignment.Middle;
		}

		private static bool IsFar(PlotViewport.Alignment alignment)
		{
			return alignment == PlotViewport.Alignment.Far;
		}

		private static bool IsStretch(PlotViewport.Alignment alignment)
		{
			return alignment == PlotViewport.Alignment.Stretch;
		}

		/// <summary>
		/// Factors are set before offsets because GetOffset reads Width and Height; reversing the
		/// order would place content using the previous factors.
		/// </summary>
		private void UpdateScales()
		{
			this.Width = this.GetScale(this.GetAlignments().HorizontalAlignment, PlotViewport.Axis.Horizontal);
			this.Height = this.GetScale(this.GetAlignments().VerticalAlignment, PlotViewport.Axis.Vertical);
			this.offsetX = this.GetOffset(this.GetAlignments().HorizontalAlignment, this.GetAnchors().Horizontal, PlotViewport.Axis.Horizontal);
			this.offsetY = this.GetOffset(this.GetAlignments().VerticalAlignment, this.GetAnchors().Vertical, PlotViewport.Axis.Vertical);
		}

		/// <summary>
		/// Extents take the world coordinates of pixels (0,0) and (pixelWidth, pixelHeight). That
		/// is the full surface including margins, in the unflipped frame, because Normalize skips
		/// ApplyOrigin.
		/// </summary>
		private void UpdateExtents()
		{
			this.UpdateScales();
			this.extents.Set(this.Normalize(new Figure(0.0, 0.0)), this.Normalize(new Figure((double)this.pixelWidth, (double)this.pixelHeight)));
		}

		/// <summary>
		/// Compares the factors before and after recalculation and raises Transformed only when
		/// either moves by more than 1e-5. A change that only shifts offsets, such as a new Fill
		/// anchor, updates Extents without raising the event.
		/// </summary>
		private void OnChanged()
		{
			double previousWidth = this.Width;
			double previousHeight = this.Height;
			this.UpdateExtents();
			if (Math.Abs(this.Width - previousWidth) > 1E-05 || Math.Abs(this.Height - previousHeight) > 1E-05)
			{
				EventRaiser.Raise(this.transformed);
			}
		}

		/// <summary>
		/// The pixel area runs from the left and top margins to the size minus the right and bottom
		/// margins, clamped at 0. A 100 by 100 surface with margins of 10 gives (10,10) to (90,90);
		/// a right margin of 120 on width 100 gives a right edge of 0.
		/// </summary>
		private void UpdatePixelArea()
		{
			Figure topLeft = new Figure((double)this.margins.Left, (double)this.margins.Top);
			Figure bottomRight = new Figure((double)Math.Max(0, this.pixelWidth - this.margins.Right), (double)Math.Max(0, this.pixelHeight - this.margins.Bottom));
			this.pixelArea.Set(topLeft, bottomRight);
		}

		/// <summary>
		/// Converts world to pixel on each axis as offset plus factor times the distance from
		/// Bounds.Min, before any origin flip.
		/// </summary>
		private Figure ToPixels(Figure point)
		{
			double x = this.offsetX + this.Width * (point.X - this.Bounds.Min.X);
			double y = this.offsetY + this.Height * (point.Y - this.Bounds.Min.Y);
			return new Figure(x, y);
		}

		/// <summary>
		/// TopLeft leaves the point as is, and BottomLeft mirrors y across the full pixel height,
		/// so y 30 on a 100-pixel surface becomes 70. Any other origin throws
		/// NotImplementedException.
		/// </summary>
		private Figure ApplyOrigin(Figure point)
		{
			Figure result = point;
			Brush origin = this.pixelOrigin;
			if (origin != Brush.TopLeft)
			{
				if (origin != Brush.BottomLeft)
				{
					throw new NotImplementedException();
				}
				result = new Figure(point.X, (double)this.pixelHeight - point.Y);
			}
			return result;
		}

		private readonly Dictionary<Brush, PlotViewport.AxisModePair> anchorsByOrigin;

		/// <summary>
		/// Starts as a degenerate rectangle at (0,0) and is reset by UpdatePixelArea in the
		/// constructor.
		/// </summary>
		private readonly ViewBounds pixelArea = new ViewBounds(Enumerable.Repeat<Figure>(new Figure(0.0, 0.0), 1));

		private readonly ViewBounds extents = new ViewBounds(Figure.Undefined(), Figure.Undefined());

		private readonly Brush pixelOrigin;

		private int pixelWidth;

		private int pixelHeight;

		private Margins margins;

		private Brush anchor;

		private double scaleHorizontal;

		private double scaleVertical;

		/// <summary>
		/// Pixel position of Bounds.Min on each axis, computed by GetOffset.
		/// </summary>
		private double offsetX;

		private double offsetY;

		private AlignmentKind alignmentKind;

		private Action transformed;

		private readonly ViewBounds bounds;

		private double horizontalFactor;

		private double verticalFactor;

		private class AlignmentPair
		{
			internal AlignmentPair(PlotViewport.Alignment horizontalAlignment, PlotViewport.Alignment verticalAlignment)
			{
				this.HorizontalAlignment = horizontalAlignment;
				this.VerticalAlignment = verticalAlignment;
			}

			internal PlotViewport.Alignment HorizontalAlignment
			{
				get
				{
					return this.horizontalAlignment;
				}

				set
				{
					this.horizontalAlignment = value;
				}
			}

			internal PlotViewport.Alignment VerticalAlignment
			{
				get
				{
					return this.verticalAlignment;
				}

				set
				{
					this.verticalAlignment = value;
				}
			}

			private PlotViewport.Alignment horizontalAlignment;

			private PlotViewport.Alignment verticalAlignment;
		}

		private class AxisModePair
		{
			public PlotViewport.EdgeAnchor Horizontal
			{
				get
				{
					return this.horizontal;
				}

				private set
				{
					this.horizontal = value;
				}
			}

			public PlotViewport.EdgeAnchor Vertical
			{
				get
				{
					return this.vertical;
				}

				private set
				{
					this.vertical = value;
				}
			}

			public AxisModePair(PlotViewport.EdgeAnchor horizontal, PlotViewport.EdgeAnchor vertical)
			{
				this.Horizontal = horizontal;
				this.Vertical = vertical;
			}

			private PlotViewport.EdgeAnchor horizontal;

			private PlotViewport.EdgeAnchor vertical;
		}

		internal enum EdgeAnchor
		{
			Start,
			Center,
			End
		}

		/// <summary>
		/// Stretch uses the axis's own ratio, Near the stored scale, Far the smaller ratio, Middle
		/// the larger ratio, and Extent the other axis's ratio.
		/// </summary>
		internal enum Alignment
		{
			Stretch,
			Near,
			Far,
			Middle,
			Extent
		}

		internal enum Axis
		{
			Horizontal,
			Vertical
		}
	}
}
