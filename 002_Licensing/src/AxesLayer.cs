/*
 * Holds one horizontal and one vertical tick sequence and keeps their limit ranges in step with
 * the meter values. Each range is an OffsetSource whose OffsetX is the low limit and OffsetY the
 * high limit, both computed as a required index times the spacing. The horizontal sequence places
 * its lines within the horizontal range and stretches each line across the vertical range, and the
 * vertical sequence does the reverse. The limits are seeded before the sequences are built,
 * because each sequence lays out its first lines from those limits in its constructor.
 */
using s4dtd;
using s4dtg;
using s4dti;
using Geometry;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///     Represents the infinite grids of a given layer.
    /// </summary>
    internal class AxesLayer
        : VisualBase
    {
        private readonly IMeterValues _meterValues;
        private readonly List<IChartElement> _children = new List<IChartElement>();
        private readonly TickSequence _horizontalTicks;
        private readonly TickSequence _verticalTicks;
        /// <summary>
        /// OffsetX holds the low limit and OffsetY the high limit, in data units. TickSequence and
        /// TickLine subscribe to their change events.
        /// </summary>
        private readonly OffsetSource _horizontalLimits = new OffsetSource();
        private readonly OffsetSource _verticalLimits = new OffsetSource();

        internal AxesLayer(ThemeManager themeManager, IMeterValues pointPositions, IIntMap layerInfo)
        {
            ArgumentGuard.ThrowIfNull(themeManager);
            ArgumentGuard.ThrowIfNull(pointPositions);
            ArgumentGuard.ThrowIfNull(layerInfo);

            PointUnit = s4dtg.Alignment2.Data;

            _meterValues = pointPositions;
            _meterValues.HorizontalSpacingChanged += OnHorizontalSpacingChanged;
            _meterValues.VerticalSpacingChanged += OnVerticalSpacingChanged;
            _meterValues.HorizontalRequiredMinChanged += OnHorizontalRequiredMinChanged;
            _meterValues.HorizontalRequiredMaxChanged += OnHorizontalRequiredMaxChanged;
            _meterValues.VerticalRequiredMinChanged += OnVerticalRequiredMinChanged;
            _meterValues.VerticalRequiredMaxChanged += OnVerticalRequiredMaxChanged;
            // Seeds all four limits before the sequences exist. For example, a
            // HorizontalRequiredMin of -3 with spacing 10 gives a low horizontal limit of -30.
            OnHorizontalRequiredMinChanged();
            OnHorizontalRequiredMaxChanged();
            OnVerticalRequiredMinChanged();
            OnVerticalRequiredMaxChanged();

            // The horizontal sequence's own range is the horizontal limits, and its lines span the
            // vertical limits. The vertical sequence swaps the two.
            _horizontalTicks = new TickSequence(themeManager, layerInfo, ToggleMode2.Horizontal, _meterValues.HorizontalSpacing, _horizontalLimits, _verticalLimits);
            _verticalTicks = new TickSequence(themeManager, layerInfo, ToggleMode2.Vertical, _meterValues.VerticalSpacing, _verticalLimits, _horizontalLimits);
            _children.AddRange(new List<IChartElement> { _horizontalTicks, _verticalTicks });
            // Reports both sequences to the base class as children.
            OnChildrenAdded(_children);
        }

        private void OnHorizontalSpacingChanged()
        {
            // A spacing change rescales both ends of the range and then rebuilds every line. For
            // example, a min of 2 and a max of 5 give a range of 20..50 at spacing 10, which
            // becomes 40..100 at spacing 20.
            SetLimits(_horizontalLimits, _meterValues.HorizontalRequiredMin * _meterValues.HorizontalSpacing, _meterValues.HorizontalRequiredMax * _meterValues.HorizontalSpacing);
            _horizontalTicks.Rebuild(_meterValues.HorizontalSpacing);
        }

        private void OnVerticalSpacingChanged()
        {
            SetLimits(_verticalLimits, _meterValues.VerticalRequiredMin * _meterValues.VerticalSpacing, _meterValues.VerticalRequiredMax * _meterValues.VerticalSpacing);
            _verticalTicks.Rebuild(_meterValues.VerticalSpacing);
        }

        /// <summary>
        /// The write order keeps low ≤ high after each single write. When the new min lies above
        /// the stored max, the max is written first. For example, going from 0..50 to 60..90 passes
        /// through 0..90 rather than 60..50. A transient 60..50 would make TickSequence see its low
        /// limit above its top line and rebuild.
        /// </summary>
        private static void SetLimits(OffsetSource limitPos, double newMin, double newMax)
        {
            if (newMin > limitPos.OffsetY)
            {
                limitPos.OffsetY = newMax;
                limitPos.OffsetX = newMin;
            }
            else
            {
                limitPos.OffsetX = newMin;
                limitPos.OffsetY = newMax;
            }
        }

        private void OnHorizontalRequiredMinChanged()
        {
            // Each handler updates one end only, using the current spacing, so a required-index
            // change leaves the other end alone.
            _horizontalLimits.OffsetX = _meterValues.HorizontalRequiredMin * _meterValues.HorizontalSpacing;
        }

        private void OnHorizontalRequiredMaxChanged()
        {
            _horizontalLimits.OffsetY = _meterValues.HorizontalRequiredMax * _meterValues.HorizontalSpacing;
        }

        private void OnVerticalRequiredMinChanged()
        {
            _verticalLimits.OffsetX = _meterValues.VerticalRequiredMin * _meterValues.VerticalSpacing;
        }

        private void OnVerticalRequiredMaxChanged()
        {
            _verticalLimits.OffsetY = _meterValues.VerticalRequiredMax * _meterValues.VerticalSpacing;
        }

        public override ICollection<IChartElement> Children => _children;

        /// <summary>
        /// Line widths and text sizes are in data units and image sizes in pixels.
        /// </summary>
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;

        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;
    }
}
