/*
 * Keeps an evenly spaced, ordered run of TickLines that covers the position range from OffsetX to
 * OffsetY, capped at 500 lines. When the range moves, lines are added or removed at whichever end
 * changed. A spacing change, or a range that jumps wholly past the current lines, triggers a full
 * rebuild. _minPosition, _maxPosition and _lineCount describe the first line, the last line and
 * the number of lines. Every limit test adds the tolerance (OffsetY − OffsetX) × 1e-10, so a line
 * landing exactly on a limit survives rounding error.
 */
using s4dtd;
using s4dtg;
using s4dti;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal class TickSequence
        : VisualBase
    {
        /// <summary>
        /// Upper bound on lines per sequence. It is checked both before adding and inside each add
        /// loop.
        /// </summary>
        private const uint MaxLineCount = 500;

        private readonly ThemeManager _themeManager;
        private readonly IIntMap _layerInfo;
        private readonly ToggleMode2 _direction;
        private readonly IRangeReporter _positionLimit;
        private readonly IRangeReporter _perpendicularLimit;
        /// <summary>
        /// Ordered from low to high position. AddFirst and AddLast grow it at either end.
        /// </summary>
        private readonly LinkedList<IChartElement> _lines = new LinkedList<IChartElement>();
        private double _spacing;
        /// <summary>
        /// Mirrors the number of entries in _lines and is updated at every add and remove.
        /// </summary>
        private int _lineCount;
        private double _minPosition;
        private double _maxPosition;

        /// <summary>
        ///     Constructs a new instance of type <see cref="TickSequence" />.
        /// </summary>
        /// <param name="positionLimit">
        ///     The value used to limit the infinite grid lines the instance stores.
        /// </param>
        /// <param name="direction">
        ///     The direction of the <see cref="TickSequence" /> instance.
        /// </param>
        internal TickSequence(ThemeManager theme, IIntMap layer, ToggleMode2 direction,
            double spacing, IRangeReporter positionLimit, IRangeReporter perpendicularPosLimit)
        {
            PointUnit = s4dtg.Alignment2.Data;

            _themeManager = theme;
            _layerInfo = layer;
            _direction = direction;

            _spacing = spacing;
            _positionLimit = positionLimit;
            _positionLimit.OffsetXChanged += PositionLimit_NewMin;
            _positionLimit.OffsetYChanged += PositionLimit_NewMax;
            _perpendicularLimit = perpendicularPosLimit;
            // Runs last, because UpdateLines reads the spacing and the limits set above.
            UpdateLines();
        }

        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;

        public override ICollection<IChartElement> Children => _lines;

        private void UpdateLines()
        {
            ClearLines();
            // Estimates the number of lines AddLinesAtMax would reach. For example, limits
            // 0..10000 at spacing 10 give 1 + 1000 − 1 = 1000, which is over 500, so only the
            // single first line is kept. Limits 0..100 give 10, and lines proceed.
            if (_lineCount + (int)Math.Floor((_positionLimit.OffsetY +
                        ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10) - _maxPosition) / _spacing) - 1 > MaxLineCount)
            {
                return;
            }

            AddLinesAtMax();
        }

        /// <summary>
        ///     Removes all contained lines and starts over with a single line at the low limit.
        /// </summary>
        private void ClearLines()
        {
            // Removal is reported before disposal, and the disposed lines stop listening to the
            // limit events.
            OnChildrenRemoved(_lines);

            foreach (var line in (from line in _lines
                                  where line is IDisposable
                                  select (IDisposable)line).ToArray())
            {
                line.Dispose();
            }

            _lines.Clear();

            // The rebuild restarts from one line at the low limit, with both ends set to that
            // position.
            _minPosition = _positionLimit.OffsetX;
            _maxPosition = _positionLimit.OffsetX;
            var firstLine = new TickLine(_themeManager, _layerInfo, _direction, _minPosition, _perpendicularLimit);
            _lines.AddLast(firstLine);
            OnChildrenAdded(new List<IChartElement> { firstLine });
            _lineCount = 1;
        }

        /// <summary>
        ///     Invoked when either the left or bottom limiting positions have changed.
        /// </summary>
        private void PositionLimit_NewMin()
        {
            // A lower low limit adds lines below, a higher one removes lines from the bottom, and
            // an unchanged one does nothing.
            if (_minPosition > _positionLimit.OffsetX)
            {
                AddLinesAtMin();
            }
            else if (_minPosition < _positionLimit.OffsetX)
            {
                RemoveLinesAtMin();
            }
        }

        /// <summary>
        ///     Invoked when either the right or top limiting positions have changed.
        /// </summary>
        private void PositionLimit_NewMax()
        {
            if (_maxPosition < _positionLimit.OffsetY)
            {
                AddLinesAtMax();
            }
            else if (_maxPosition > _positionLimit.OffsetY)
            {
                RemoveLinesAtMax();
            }
        }

        /// <summary>
        ///     Adds lines at the high end of the line range.
        /// </summary>
        private void AddLinesAtMax()
        {
            // Skips the whole batch when the estimate exceeds the cap, rather than adding a
            // partial run.
            if ((int)Math.Floor(
                    (_positionLimit.OffsetY + ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10) - _maxPosition) / _spacing) - 1 + _lineCount > MaxLineCount)
            {
                return;
            }

            var newEphs = new List<IChartElement>();

            var pos = _maxPosition + _spacing;
            // For example, with _maxPosition 70, spacing 10 and high limit 100, this adds lines at
            // 80, 90 and 100.
            while (pos <= _positionLimit.OffsetY + ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10))
            {
                if (_lineCount >= MaxLineCount)
                {
                    break;
                }

                var gridLine = new TickLine(_themeManager, _layerInfo, _direction, pos, _perpendicularLimit);
                newEphs.Add(gridLine);
                _lines.AddLast(gridLine);

                ++_lineCount;

                // Tracks the last line actually added, so a break at the cap leaves _maxPosition
                // accurate.
                _maxPosition = pos;

                pos += _spacing;
            }

            OnChildrenAdded(newEphs);
        }

        /// <summary>
        ///     Adds lines at the low end of the line range.
        /// </summary>
        private void AddLinesAtMin()
        {
            // Counts the steps from the current bottom line down to the low limit, using the same
            // one-step allowance as the high side.
            if ((int)Math.Floor((_minPosition - _positionLimit.OffsetX + ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10)) /
                    _spacing) - 1 + _lineCount > MaxLineCount)
            {
                return;
            }

            var newEphs = new List<IChartElement>();

            var pos = _minPosition - _spacing;
            // Runs while pos is above the low limit minus the tolerance. For example, with
            // _minPosition 0, spacing 10 and low limit -25, this adds lines at -10 and -20.
            while (pos > _positionLimit.OffsetX - ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10))
            {
                if (_lineCount >= MaxLineCount)
                {
                    break;
                }

                var gridLine = new TickLine(_themeManager, _layerInfo, _direction, pos, _perpendicularLimit);
                newEphs.Add(gridLine);
                _lines.AddFirst(gridLine);

                ++_lineCount;

                _minPosition = pos;

                pos -= _spacing;
            }

            OnChildrenAdded(newEphs);
        }

        /// <summary>
        ///     Removes lines at the high end.
        /// </summary>
        private void RemoveLinesAtMax()
        {
            // If the high limit falls below the bottom line, no existing line remains in range, so
            // everything is rebuilt.
            if (_positionLimit.OffsetY < _minPosition)
            {
                UpdateLines();
                return;
            }

            var removedEphs = new List<IChartElement>();
            var pos = _maxPosition;
            // For example, with _maxPosition 100, spacing 10 and high limit 75, this removes the
            // lines at 100, 90 and 80 and leaves _maxPosition at 70.
            while (pos > _positionLimit.OffsetY + ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10))
            {
                removedEphs.Add(_lines.Last());
                _lines.RemoveLast();
                --_lineCount;

                pos -= _spacing;
                _maxPosition = pos;
            }

            // Removal is reported first, then the removed lines are disposed so they detach from
            // the perpendicular limits.
            OnChildrenRemoved(removedEphs);
            foreach (var toDispose in from eph in removedEphs
                                      where eph is IDisposable
                                      select (IDisposable)eph)
            {
                toDispose.Dispose();
            }
        }

        /// <summary>
        ///     Removes lines at the low end.
        /// </summary>
        private void RemoveLinesAtMin()
        {
            // If the low limit rises above the top line, every line is out of range, so the whole
            // set is rebuilt.
            if (_positionLimit.OffsetX > _maxPosition)
            {
                UpdateLines();
                return;
            }

            var removedEphs = new List<IChartElement>();
            var pos = _minPosition;
            // This mirrors RemoveLinesAtMax. _minPosition steps up by the spacing once for each
            // line removed from the front.
            while (pos < _positionLimit.OffsetX - ((_positionLimit.OffsetY - _positionLimit.OffsetX) * 1.0E-10))
            {
                removedEphs.Add(_lines.First());
                _lines.RemoveFirst();
                --_lineCount;

                pos += _spacing;
                _minPosition = pos;
            }

            OnChildrenRemoved(removedEphs);
            foreach (var toDispose in from eph in removedEphs
                                      where eph is IDisposable
                                      select (IDisposable)eph)
            {
                toDispose.Dispose();
            }
        }

        /// <summary>
        ///     Update the grid line spacing.
        /// </summary>
        /// <param name="spacing">
        ///     The new grid line spacing.
        /// </param>
        internal void Rebuild(double spacing)
        {
            // The spacing must be stored before UpdateLines, which discards all lines and lays
            // them out again at the new spacing.
            _spacing = spacing;
            UpdateLines();
        }
    }
}
