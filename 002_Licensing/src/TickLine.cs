/*
 * Draws one grid line at a fixed position along one axis, spanning the perpendicular limit range.
 * A change to either end of that range rebuilds the line shape, and theme events recolor it with
 * the current grid color. Dispose removes all four handlers, and TickSequence calls it when it
 * discards a line.
 */
using S4.Core;
using s4dti;
using s4dtd;
using s4dtg;
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///     Represents a single grid line for infinite grid lines.
    /// </summary>
    internal class TickLine
        : VisualBase, IBackground, IChartElement, IDisposable
    {
        private readonly ThemeManager _themeManager;
        private readonly int _layer;
        private readonly Point2D _positionAxis;
        private readonly Point2D _extentAxis;
        private readonly double _position;
        private readonly IRangeReporter _positionLimits;

        private List<IDrawable> _drawables;
        private LineShape _line;

        internal TickLine(ThemeManager themeManager, IIntMap layerInfo, ToggleMode2 direction,
            double position, IRangeReporter positionLimits)
        {
            PointUnit = s4dtg.Alignment2.Data;

            _themeManager = themeManager;
            _themeManager.ThemeChanged += OnThemeChanged;
            _themeManager.ThemeIdsChanged += OnThemeChanged;

            // The depth comes from the layer map's Dimension200 value.
            _layer = layerInfo.Dimension200;
            // For Horizontal, the position runs along x and the line extends along y. For example,
            // position 30 with limits -10..50 gives a line from (30, -10) to (30, 50).
            if (direction == ToggleMode2.Horizontal)
            {
                _positionAxis = new Point2D(1, 0);
                _extentAxis = new Point2D(0, 1);
            }
            else
            {
                _positionAxis = new Point2D(0, 1);
                _extentAxis = new Point2D(1, 0);
            }

            _position = position;
            _positionLimits = positionLimits;
            _positionLimits.OffsetXChanged += UpdateLine;
            _positionLimits.OffsetYChanged += UpdateLine;

            UpdateLine();
        }

        public override int Depth => _layer;

        public override ICollection<IDrawable> Lines => _drawables;

        /// <summary>
        /// Widths are in pixels, so width 1 stays one pixel thick at any zoom.
        /// </summary>
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Pixel;

        /// <summary>
        ///     Invoked when the theme is changed.
        /// </summary>
        private void OnThemeChanged()
        {
            // Recolors the existing shape in place, without building a new one.
            _line.Color = GetGridColor();
        }

        /// <summary>
        ///     Invoked when the theme is changed but only for certain properties.
        /// </summary>
        /// <param name="changedProperties">
        ///     The changed properties.
        /// </param>
        private void OnThemeChanged(List<long> changedProperties)
        {
            _line.Color = GetGridColor();
        }

        private IPaint GetGridColor()
        {
            return _themeManager.GetColor("Grid_Color");
        }

        private void UpdateLine()
        {
            // start and end share the position component and take the low and high perpendicular
            // limits as their other coordinate.
            var start = _positionAxis * _position + _extentAxis * _positionLimits.OffsetX;
            var end = _positionAxis * _position + _extentAxis * _positionLimits.OffsetY;

            // A new shape and a new list are created on every update, so Lines returns a fresh
            // collection after each limit change.
            _line = new LineShape(new List<Point2D> { start, end }, GetGridColor(), 1, FillMode.sold, LineEnd.None);
            _drawables = new List<IDrawable> { _line };

            OnContentChanged();
        }

        public void Dispose()
        {
            _positionLimits.OffsetXChanged -= UpdateLine;
            _positionLimits.OffsetYChanged -= UpdateLine;
            _themeManager.ThemeChanged -= OnThemeChanged;
            _themeManager.ThemeIdsChanged -= OnThemeChanged;
        }
    }
}
