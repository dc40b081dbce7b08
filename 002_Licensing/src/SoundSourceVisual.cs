using System;
using System.Collections.Generic;
using Highlighting;
using s4dtd;
using s4dtg;
using s4dti;
using Geometry;

namespace Licensing
{
	/// <summary>
	/// Visual of a single sound source in the top view.
	/// It follows the selection, the highlighting, the theme and the orientation of the sound source.
	/// </summary>
	internal class SoundSourceVisual : VisualBase, ISharedScope, IBackground, IChartElement, IDisposable
	{
		/// <summary>
		/// Outlines use very thin widths in model units. A highlighted outline is twice the normal
		/// width.
		/// </summary>
		private const double DefaultLineWidth = 0.0003;

		private const double HighlightedLineWidth = 0.0006;

		public SoundSourceVisual(IPanelModel soundSource, global::s4dti.ThemeManager theme, IValueHolder3 selection, IValueHolder3 highlighting, int layer)
		{
			s4ut.ArgumentGuard.ThrowIfNullNamed(soundSource, nameof(soundSource));
			s4ut.ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));
			s4ut.ArgumentGuard.ThrowIfNullNamed(selection, nameof(selection));
			s4ut.ArgumentGuard.ThrowIfNullNamed(highlighting, nameof(highlighting));
			SoundSource = soundSource;
			themeManager = theme;
			selectionHolder = selection;
			highlightHolder = highlighting;
			layerIndex = layer;
			// The visual state must be set before Redraw, because the line width is chosen from
			// it.
			visualState = GetVisualState();
			Redraw();
			((Paths.IPointTransform)SoundSource.Layout.Orientation).Changed += UpdateOrientation;
			// notify if selection or highlight changed
			selectionHolder.ValueChanged += OnSelectionChanged;
			// Selection and highlight share one handler, since both feed GetVisualState.
			highlightHolder.ValueChanged += OnSelectionChanged;
			themeManager.ThemeChanged += Redraw;
			themeManager.ThemeIdsChanged += OnThemeColorsChanged;
		}

		/// <summary>
		/// Gets the layer to which the entity belongs
		/// </summary>
		public override int Depth => layerIndex;

		/// <summary>
		/// Gets all shapes
		/// </summary>
		public override System.Collections.Generic.ICollection<IDrawable> Lines => currentShapes;

		#region IDisposable support
		/// <summary>
		/// This unsubscribes every handler that the constructor added. Without it, the theme, the
		/// holders and the layout keep this visual alive.
		/// </summary>
		public void Dispose()
		{
			((Paths.IPointTransform)SoundSource.Layout.Orientation).Changed -= UpdateOrientation;
			selectionHolder.ValueChanged -= OnSelectionChanged;
			highlightHolder.ValueChanged -= OnSelectionChanged;
			themeManager.ThemeChanged -= Redraw;
			themeManager.ThemeIdsChanged -= OnThemeColorsChanged;
		}
		#endregion

		private void OnThemeColorsChanged(List<long> ids)
		{
			Redraw();
		}

		/// <summary>
		/// Update the rendering
		/// </summary>
		private void Redraw()
		{
			System.Collections.Generic.List<IDrawable> shapes = new System.Collections.Generic.List<IDrawable>();
			// The line runs from the local origin to the source's position. The orientation is
			// then set as a rotation in the transform by UpdateOrientation.
			global::S4.Core.Point2D position = new global::S4.Core.Point2D(SoundSource.Left.X, SoundSource.Left.Y).Normalized();
			double lineWidth = Highlight == global::Highlighting.HighlightState.Highlighted || Highlight == global::Highlighting.HighlightState.HighlightSelected ? HighlightedLineWidth : DefaultLineWidth;

			IPaint outlineColor = themeManager.GetColor("TopView_SoundSource_OutlineColor");

			shapes.Add(new LineShape(new System.Collections.Generic.List<global::S4.Core.Point2D>
			{
				global::S4.Core.Point2D.Zero(),
				position
			}, outlineColor, lineWidth, FillMode.sold, LineEnd.Flat));

			currentShapes = shapes;
			OnContentChanged();

			// Redraw sets the orientation again, so a theme or selection change never leaves a
			// stale rotation.
			UpdateOrientation();
		}

		/// <summary>
		/// Determines the visual state from the selection and the highlighting
		/// </summary>
		private global::Highlighting.HighlightState GetVisualState()
		{
			// The combined state is checked first. Otherwise, a source that is both selected and
			// highlighted would report only Selection.
			if (selectionHolder.Value == SoundSource.Tag && highlightHolder.Value == SoundSource.Tag)
			{
				return global::Highlighting.HighlightState.HighlightSelected;
			}
			if (selectionHolder.Value == SoundSource.Tag)
			{
				return global::Highlighting.HighlightState.Selected;
			}
			if (highlightHolder.Value == SoundSource.Tag)
			{
				return global::Highlighting.HighlightState.Highlighted;
			}
			return global::Highlighting.HighlightState.None;
		}

		private void OnSelectionChanged(object o)
		{
			visualState = GetVisualState();
			// The old shapes are withdrawn before Redraw replaces them.
			OnAppearanceChanged();
			Redraw();
		}

		/// <summary>
		/// Update the direction according to the current orientation.
		/// </summary>
		private void UpdateOrientation()
		{
			Layout.Frame.Angle = Paths.OrientationMath.ToEulerAngles(GeometryExtensions.RotateFrameCw(SoundSource.Layout.Orientation)).Item1;
		}

		/// <summary>
		/// Gets the sound source shown by this visual
		/// </summary>
		public IPanelModel SoundSource { get; private set; }

		/// <summary>
		/// Gets the selection level of the item
		/// </summary>
		public override global::Highlighting.HighlightState Highlight => visualState;

		/// <summary>
		/// Gets the default fill style
		/// </summary>
		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Physical;

		/// <summary>
		/// The current visual state
		/// </summary>
		private global::Highlighting.HighlightState visualState;

		/// <summary>
		/// The theme to retrieve the colors from
		/// </summary>
		private readonly global::s4dti.ThemeManager themeManager;

		/// <summary>
		/// The selection
		/// </summary>
		private readonly IValueHolder3 selectionHolder;

		/// <summary>
		/// The highlighting
		/// </summary>
		private readonly IValueHolder3 highlightHolder;

		/// <summary>
		/// Render order
		/// </summary>
		private readonly int layerIndex;

		/// <summary>
		/// Current shape
		/// </summary>
		private ICollection<IDrawable> currentShapes;
	}
}
