using System.Collections.Generic;
using s4dtd;
using s4dtg;
using s4dti;

namespace Licensing
{
	/// <summary>
	/// Shadow around the edges of the edit matrix
	/// </summary>
	internal class MatrixEditShadow : VisualBase
	{
		private const double ShadowWidth = 0.15;

		private const double HalfCell = 0.5;

		/// <summary>
		/// The light shadow color
		/// </summary>
		private readonly IPaint lightColor;

		/// <summary>
		/// The dark shadow color
		/// </summary>
		private readonly IPaint darkColor;

		/// <summary>
		/// The payload model of this entity
		/// </summary>
		private readonly HighlightState state;

		/// <summary>
		/// The different shapes
		/// </summary>
		private readonly System.Collections.Generic.List<IGradientArea> shapes;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="model">The view model of this entity</param>
		/// <param name="theme">The theme</param>
		public MatrixEditShadow(HighlightState model, global::s4dti.ThemeManager theme)
		{
			lightColor = theme.GetColor("MatrixEdit_ShadowLight");
			darkColor = theme.GetColor("MatrixEdit_ShadowDark");
			PointUnit = s4dtg.Alignment2.Data;
			state = model;
			shapes = new System.Collections.Generic.List<IGradientArea>
			{
				CreateShape(new global::S4.Core.Point2D[4]
				{
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero()
				}),
				CreateShape(new global::S4.Core.Point2D[4]
				{
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero()
				}),
				CreateShape(new global::S4.Core.Point2D[4]
				{
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero()
				}),
				CreateShape(new global::S4.Core.Point2D[4]
				{
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero(),
					global::S4.Core.Point2D.Zero()
				})
			};
			// The list is first filled with four placeholder shapes so the Update methods can
			// assign by index. Each index is fixed: 0 end, 1 start, 2 top, 3 bottom.
			UpdateStartShadow();
			UpdateEndShadow();
			UpdateBottomShadow();
			UpdateTopShadow();
			// The shadow is rebuilt on every state change. The subscription is never removed, so
			// the model keeps this visual alive.
			state.Changed += OnChanged;
		}

		/// <summary>
		/// Update the shadow offset
		/// </summary>
		private void UpdateRowOffset()
		{
			IsVisible = state.IsHighlighted;
		}

		/// <summary>
		/// Gets the shadow shapes
		/// </summary>
		public override System.Collections.Generic.ICollection<IGradientArea> Gradients => shapes;

		/// <summary>
		/// Gets the default line style
		/// </summary>
		public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Gets the default fill style
		/// </summary>
		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Gets the default text style
		/// </summary>
		public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

		/// <summary>
		/// Rows grow downward, so a row index becomes a negative y. Columns map directly to x.
		/// </summary>
		private global::S4.Core.Point2D CornerPoint => new(state.Column, -state.Row);

		/// <summary>
		/// -0.5 is half a cell left of column 0, which is the left edge of the grid.
		/// </summary>
		private global::S4.Core.Point2D RowStart => new(-0.5, -state.Row);

		/// <summary>
		/// 0.5 is half a cell above row 0, which is the top edge of the grid.
		/// </summary>
		private global::S4.Core.Point2D ColumnStart => new(state.Column, 0.5);

		private static global::S4.Core.Point2D HorizontalOffset => new(0.15, 0.0);

		private static global::S4.Core.Point2D VerticalOffset => new(0.0, 0.15);

		/// <summary>
		/// Updates the end shadow (at the right side of the grid)
		/// </summary>
		private void UpdateEndShadow()
		{
			// The end shadow runs from the corner cell up to the top edge and widens to the right
			// by ShadowWidth. For a corner column of 3 and a row of 2, it spans (3,-2) to (3,0.5),
			// and its far edge spans (3.15,-2.15) to (3.15,0.5).
			shapes[0] = CreateShape(new global::S4.Core.Point2D[4]
			{
				CornerPoint,
				CornerPoint + HorizontalOffset - VerticalOffset,
				ColumnStart + HorizontalOffset,
				ColumnStart
			});
		}

		/// <summary>
		/// Updates the start shadow (at the left side of the grid)
		/// </summary>
		private void UpdateStartShadow()
		{
			// This mirrors the end shadow on the left of the same column edge, so both sides of
			// the last column carry a shadow strip.
			shapes[1] = CreateShape(new global::S4.Core.Point2D[4]
			{
				CornerPoint,
				CornerPoint - HorizontalOffset + VerticalOffset,
				ColumnStart - HorizontalOffset,
				ColumnStart
			});
		}

		/// <summary>
		/// Updates the top shadow (at the upper end of the grid)
		/// </summary>
		private void UpdateTopShadow()
		{
			// The top shadow runs along the last row from the corner back to the left edge at x =
			// -0.5, and is offset upward by ShadowWidth.
			shapes[2] = CreateShape(new global::S4.Core.Point2D[4]
			{
				CornerPoint,
				CornerPoint - HorizontalOffset + VerticalOffset,
				RowStart + VerticalOffset,
				RowStart
			});
		}

		/// <summary>
		/// Updates the bottom shadow (at the lower end of the grid)
		/// </summary>
		private void UpdateBottomShadow()
		{
			// This mirrors the top shadow below the last row, so the offset points downward.
			shapes[3] = CreateShape(new global::S4.Core.Point2D[4]
			{
				CornerPoint,
				CornerPoint + HorizontalOffset - VerticalOffset,
				RowStart - VerticalOffset,
				RowStart
			});
		}

		/// <summary>
		/// Updates the shapes and the offset
		/// </summary>
		private void OnChanged()
		{
			UpdateStartShadow();
			UpdateEndShadow();
			UpdateBottomShadow();
			UpdateTopShadow();
			// The shapes are replaced before OnContentChanged is called, so that call sees the new geometry.
			// The row offset is applied after it.
			OnContentChanged();
			UpdateRowOffset();
		}

		/// <summary>
		/// Creates a 2D shape from the given parameters
		/// </summary>
		/// <param name="points">The points of the shape</param>
		/// <returns>The shape</returns>
		private GradientArea CreateShape(params global::S4.Core.Point2D[] points)
		{
			global::Geometry.PathGeometry path = new(points);
			// The brush order gives one dark, two light and one dark, matching the four corner
			// points passed to PathGeometry. Reordering the points changes which edge is dark.
			System.Collections.Generic.List<IPaint> theme = new(4) { darkColor, lightColor, lightColor, darkColor };
			return new GradientArea(path, theme);
		}
	}
}
