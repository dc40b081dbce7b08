/*
 * Draws a small filled square for one sound source and keeps its outline width, colours and
 * rotation in step with selection, highlighting, theme and the source's layout. The state comes
 * from comparing two shared value holders with the source's Tag. A change in either holder
 * recomputes the state, rebuilds the square and raises an appearance change. Theme and colour-id
 * changes rebuild the square with fresh colours, and layout changes update only the frame angle.
 * Dispose undoes all five subscriptions made in the constructor.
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
	/// 	Represents the transparent polygon
	/// 	on the backplane of the projection plane,
	///		showing the soundsource's position
	/// </summary>
	internal class SoundSourceSelectionVisu : VisualBase, ISharedScope, IBackground, IChartElement, IDisposable
	{
		#region Fields

		/// <summary>
		/// The side length is in physical units. squareCorners centre the square on the origin,
		/// with corners at (±0.0025, ±0.0025).
		/// </summary>
		private const double SquareSize = 0.005;
		private const double LineWidth = 0.0003;
		/// <summary>
		/// Used when Highlight is Highlighted or HighlightSelected. Selected alone keeps LineWidth.
		/// </summary>
		private const double HighlightedLineWidth = 0.0006;

		private readonly ThemeManager theme;
		private readonly IValueHolder3 selection;
		private readonly IValueHolder3 highlighting;
		private readonly int layer;
		private readonly Point2D[] squareCorners = new Point2D[]
		{
			new Point2D(-SquareSize / 2, -SquareSize / 2),
			new Point2D(-SquareSize / 2,  SquareSize / 2),
			new Point2D( SquareSize / 2,  SquareSize / 2),
			new Point2D( SquareSize / 2, -SquareSize / 2),
		};

		#endregion

		#region Caches & Backing Fields

		private global::Highlighting.HighlightState selectionState;
		private ICollection<Arrow> primitives;
		private IPanelModel soundSource;

		#endregion


		#region Ctor(s) & Dtor
		public SoundSourceSelectionVisu(IPanelModel soundSource, ThemeManager theme, IValueHolder3 selection, IValueHolder3 highlighting, int layer)
		{
			ArgumentGuard.ThrowIfNullNamed(soundSource, nameof(soundSource));
			ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));
			ArgumentGuard.ThrowIfNullNamed(selection, nameof(selection));
			ArgumentGuard.ThrowIfNullNamed(highlighting, nameof(highlighting));

			this.SoundSource = soundSource;
			this.theme = theme;
			this.selection = selection;
			this.highlighting = highlighting;
			this.layer = layer;

			// The initial state is stored here. Afterwards selectionState is assigned
			// inside OnSelectionChanged.
			this.selectionState = this.GetSelectionState();
			// UpdatePrimitives reads Highlight to choose the outline width, so selectionState must
			// be set before this call.
			this.UpdatePrimitives();

			this.SoundSource.Layout.Changed += this.UpdatePosition;
			this.selection.ValueChanged += this.OnSelectionChanged;
			this.highlighting.ValueChanged += this.OnSelectionChanged;
			this.theme.ThemeChanged += this.UpdatePrimitives;
			this.theme.ThemeIdsChanged += this.OnColorsChanged;
		}
		#endregion


		#region Properties & Indexers
		public override int Depth
		{
			get { return this.layer; }
		}
		public override global::Highlighting.HighlightState Highlight
		{
			get { return this.selectionState; }
		}

		public override ICollection<Arrow> Arrows
		{
			get { return this.primitives; }
		}

		public IPanelModel SoundSource
		{
			get { return this.soundSource; }
			private set { this.soundSource = value; }
		}


		public override s4dtg.Alignment2 LineWidthUnit
		{
			get { return s4dtg.Alignment2.Physical; }
		}
		#endregion


		#region Methods
		public void Dispose()
		{
			this.SoundSource.Layout.Changed -= this.UpdatePosition;
			this.selection.ValueChanged -= this.OnSelectionChanged;
			this.highlighting.ValueChanged -= this.OnSelectionChanged;
			this.theme.ThemeChanged -= this.UpdatePrimitives;
			this.theme.ThemeIdsChanged -= this.OnColorsChanged;
		}

		#region Update On Changes

		private global::Highlighting.HighlightState GetSelectionState()
		{
			// If both holders hold this source's Tag, the state is HighlightSelected and the
			// outline is thick. If only selection matches, the state is Selected and the outline
			// is thin.
			if (this.selection.Value == SoundSource.Tag && this.highlighting.Value == SoundSource.Tag)
				return global::Highlighting.HighlightState.HighlightSelected;
			else if (this.selection.Value == this.SoundSource.Tag)
				return global::Highlighting.HighlightState.Selected;
			else if (this.highlighting.Value == this.SoundSource.Tag)
				return global::Highlighting.HighlightState.Highlighted;
			else
				return global::Highlighting.HighlightState.None;
		}

		private void OnSelectionChanged(object value)
		{
			// The value argument is ignored, and both holders are read again.
			this.selectionState = this.GetSelectionState();
			this.UpdatePrimitives();
			// OnAppearanceChanged is raised only on selection changes. Theme and color changes only
			// rebuild and invalidate.
			this.OnAppearanceChanged();
		}

		private void OnColorsChanged(List<long> colorIds)
		{
			this.UpdatePrimitives();
		}
		private void UpdatePrimitives()
		{
			// Colours are looked up on every rebuild, which is how theme and colour-id changes
			// take effect.
			IPaint soundsource = theme.GetColor("TopView_SoundSource_OutlineColor");
			IPaint soundsourceBG = theme.GetColor("TopView_SoundSource_BackgroundColor");

			double width = Highlight == global::Highlighting.HighlightState.Highlighted || Highlight == global::Highlighting.HighlightState.HighlightSelected ? HighlightedLineWidth : LineWidth;

			// Each rebuild replaces the collection with a new array instead of changing the old
			// one.
			primitives = new ArrowShape[]
			{
				new ArrowShape(new PathGeometry(squareCorners.ToList()),  soundsourceBG,
						 soundsource, width,
						 FillMode.sold, LineEnd.Flat),
			};

			// A rebuild also reapplies the rotation, so the new square never keeps a stale angle.
			this.UpdatePosition();
			this.OnContentChanged();
		}

		private void UpdatePosition()
		{
			// Only the frame angle is set. It is Item1 of the Euler angles of the source
			// orientation after RotateFrameCw.
			this.Layout.Frame.Angle = Paths.OrientationMath.ToEulerAngles(GeometryExtensions.RotateFrameCw(this.SoundSource.Layout.Orientation)).Item1;
		}

		#endregion


		#endregion
	}
}
