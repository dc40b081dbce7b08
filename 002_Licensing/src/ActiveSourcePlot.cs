/*
 * Draws, for one sound source, a small circle of 32 points with one line across it, and shows it
 * only while that source is in the shared active-source group. The constructor builds both shapes
 * once, sets visibility from the group's current members, and then subscribes to MembersChanged so
 * that later changes only toggle IsVisible. Arrows returns the circle and Lines returns the
 * crossing line. Dispose removes the subscription.
 */
namespace Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using S4.Core;
	using s4dr;
	using s4dti;
	using s4dtg;
	using s4dtd;
	using global::Geometry;

	/// <summary>
	/// 	Represents a highlightable circle on the TopView, 
	/// 	to draw the soundsource's polar radius
	/// </summary>
	internal class ActiveSourcePlot : VisualBase, ISharedScope, IBackground, IChartElement, IDisposable
	{
		#region Dependencies

		/// <summary>
		/// Membership in this group decides visibility. The handler is attached in the constructor
		/// and is detached only by Dispose.
		/// </summary>
		private readonly IGroupState activeSources;
		private readonly ThemeManager theme;
		private readonly int layer;

		#endregion

		#region Caches & Backing Fields

		private ICollection<Arrow> primitives;
		private ICollection<IDrawable> markers;
		private IPanelModel soundSource;

		private const double Radius = 0.004, SegmentCount = 32, Turns = 2;
		/// <summary>
		/// Radius and LineWidth are in physical units, as LineWidthUnit reports. With Turns 2 and
		/// SegmentCount 32, SegmentAngle is 2π/32, so the loop places points at angles 0 up to
		/// 31·2π/32. For example, i = 8 gives π/2 and the point (0, 0.004).
		/// </summary>
		private const double SegmentAngle = Turns * System.Math.PI / SegmentCount;

		private const double LineWidth = 0.001;
		private static readonly FillMode Fill = FillMode.sold;
		private static readonly LineEnd Ends = LineEnd.Round;

		/// <summary>
		/// The crossing line runs between the circle points at QuarterAngle and OppositeAngle,
		/// which is five times QuarterAngle.
		/// </summary>
		private const double QuarterAngle = 0.7853981633974483;
		private const double OppositeAngle = QuarterAngle * 5;

		#endregion


		#region Ctor(s) & Dtor

		/// <summary>
		/// The circle is built once here and never rebuilt. Later membership changes in
		/// activeSources only toggle its visibility.
		/// </summary>
		public ActiveSourcePlot(IPanelModel soundSource, IGroupState activeSources, ThemeManager theme, int layer)
		{
			ArgumentGuard.ThrowIfNullNamed(soundSource, nameof(soundSource));
			ArgumentGuard.ThrowIfNullNamed(activeSources, nameof(activeSources));
			ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));

			this.SoundSource = soundSource;
			this.activeSources = activeSources;
			this.theme = theme;
			this.layer = layer;

			// The shapes must exist before visibility is first set and before any MembersChanged
			// event arrives. The theme colour is read only inside CreatePrimitives, and nothing in
			// this class calls it again.
			this.CreatePrimitives();
			this.UpdateVisibility();
			this.activeSources.MembersChanged += this.OnActiveSourcesChanged;
		}

		/// <summary>
		/// Dispose must be called to detach from activeSources. Until then the group's event keeps
		/// calling UpdateVisibility on this plot.
		/// </summary>
		public void Dispose()
		{
			this.activeSources.MembersChanged -= this.OnActiveSourcesChanged;
		}
		#endregion


		#region Properties & Indexers
		public IPanelModel SoundSource
		{
			get { return this.soundSource; }
			private set
			{
				this.soundSource = value;
			}
		}


		public override int Depth
		{
			get { return this.layer; }
		}

		public override s4dtg.Alignment2 LineWidthUnit
		{
			get { return s4dtg.Alignment2.Physical; }
		}


		public override ICollection<IDrawable> Lines
		{
			get { return this.markers; }
		}

		public override ICollection<Arrow> Arrows
		{
			get { return this.primitives; }
		}

		#endregion


		#region Methods

		/// <summary>
		/// The members argument is ignored, and visibility is recomputed from
		/// activeSources.Members.
		/// </summary>
		private void OnActiveSourcesChanged(IEnumerable<IPanelModel> members)
		{
			this.UpdateVisibility();
		}

		private void UpdateVisibility()
		{
			this.IsVisible = activeSources.Members.Contains(SoundSource);
		}
		private void CreatePrimitives()
		{
			// One theme colour serves both the circle's stroke and the crossing line.
			IPaint color = theme.GetColor("ColorPlot");
			List<Point2D> points = new List<Point2D>();
			for (var i = 0; i < SegmentCount; i++)
			{
				double angle = SegmentAngle * i;
				points.Add(PolarToCartesian(Radius, angle));
			}
			// The circle has a transparent fill and is stroked in the theme colour.
			this.primitives = new List<Arrow>
			{
				new ArrowShape(new PathGeometry(points), new SolidColorPaint(System.Drawing.Color.Transparent), color , LineWidth, Fill, Ends),
			};

			List<IDrawable> lines = new List<IDrawable>();
			lines.Add(new LineShape(new Point2D[]
			{
				PolarToCartesian(Radius,QuarterAngle),
				PolarToCartesian(Radius,OppositeAngle),
			}, color, LineWidth, Fill, Ends));
			this.markers = lines;
			// Raised once, after both collections are assigned.
			this.OnContentChanged();
		}


		private static Point2D PolarToCartesian(double radius, double angle)
		{
			return new Point2D(radius * System.Math.Cos(angle), radius * System.Math.Sin(angle));
		}
		#endregion
	}
}
