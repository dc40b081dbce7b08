using S4.Core;
using s4dti;
using s4dtd;
using s4dtg;
using System.Collections.Generic;

namespace Licensing
{
	/// <summary>
	///		Represents the infinite grid of a given layer.
	/// </summary>
	internal class GridLayer
			: VisualBase
	{
		/// <summary>
		/// Half-length of the two origin-cross lines, also passed as their width, so the cross
		/// spans -1 to 1 on each axis before scaling.
		/// </summary>
		private const double LineExtent = 1;

		private readonly ThemeManager _themeManager;
		private readonly List<IDrawable> _drawables = new List<IDrawable>();
		private readonly int _layer;
		private readonly LineShape _horizontalLine;
		private readonly LineShape _verticalLine;
		private IPaint _gridColor;
		private bool _isVisible = true;

		public GridLayer(ThemeManager themeManager, int layer, double minX, double minY)
		{
			_layer = layer;
			_themeManager = themeManager;
			_themeManager.ThemeChanged += Handle;
			_themeManager.ThemeIdsChanged += Handle;
			_gridColor = _themeManager.GetColor("Grid_Color");

			// The cross is built once. Theme changes recolour these same two shapes instead of
			// creating new ones, so the drawables list never changes.
			_horizontalLine = new LineShape(new List<Point2D> { new Point2D(-LineExtent, 0), new Point2D(LineExtent, 0) }, _gridColor, LineExtent, FillMode.sold, LineEnd.None);
			_verticalLine = new LineShape(new List<Point2D> { new Point2D(0, -LineExtent), new Point2D(0, LineExtent) }, _gridColor, LineExtent, FillMode.sold, LineEnd.None);
			_drawables.Add(_horizontalLine);
			_drawables.Add(_verticalLine);

			// The cross is drawn at the layer's local position, so (minX, minY) is where the
			// origin marker appears until MoveOrigin is called.
			Layout.Frame.Offset = new Point2D(minX, minY);

			// Pixel units for the points and the image sizes: the cross keeps its screen size.
			PointUnit = s4dtg.Alignment2.Pixel;
		}

		public override int Depth => _layer;

		public override bool IsVisible => _isVisible;

		public override ICollection<IDrawable> Lines => _drawables;

		public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;

		public void MoveOrigin(double x, double y)
		{
			Layout.Frame.Offset = new Point2D(x, y);
		}

		/// <summary>
		///		Invoked when the theme manager has changed.
		/// </summary>
		/// <param name="eventData">
		///		The event data provided by the theme manager.
		/// </param>
		private void Handle(List<long> eventData)
		{
			Handle();
		}

		/// <summary>
		///		Invoked when the theme manager has changed.
		/// </summary>
		private void Handle()
		{
			// Re-read from the theme on every change, because ThemeChanged can replace the whole
			// colour set.
			_gridColor = _themeManager.GetColor("Grid_Color");
			_horizontalLine.Color = _gridColor;
			_verticalLine.Color = _gridColor;

			// Needed because the colour is changed on existing shapes; without it the view keeps
			// the old colour.
			OnContentChanged();
		}
	}
}
