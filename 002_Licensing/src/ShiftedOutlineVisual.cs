/*
 * Draws each cell of a frame source as a line segment projected into the plane of a projection
 * model, placed at the projected origin of the source body. The constructor records the plane's
 * normal and the world direction of its x axis. It then subscribes to theme, body, state and
 * projection events, and finally resolves the color, sets the position and builds the lines in
 * that order, because the lines use the color. Orientation changes and the Low state rebuild the
 * lines, position changes only move the frame, and projection moves rebuild only when the normal
 * or the axis has shifted. Dispose unsubscribes and also disposes the projection, which this
 * visual owns.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Shows the shifted outlines of a sound source in its own projection.
    /// </summary>
    /// <seealso cref="s4dtd.VisualBase" />
    /// <seealso cref="IBackground" />
    /// <seealso cref="s4dtg.IChartElement" />
    /// <seealso cref="IDisposable" />
    internal class ShiftedOutlineVisual : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShiftedOutlineVisual"/> class.
        /// </summary>
        /// <param name="flagging">The flagging to show.</param>
        /// <param name="projectionPlane">The projection plane to show.</param>
        /// <param name="implSettings">The settings to use.</param>
        /// <param name="layerVisuBaseItemId">The id the visual reports as its layer.</param>
        public ShiftedOutlineVisual(IFrameSource flagging, IProjectionModel projectionPlane, s4dti.ThemeManager implSettings, int layerVisuBaseItemId)
        {
            PointUnit = s4dtg.Alignment2.Data;

            source = flagging;
            projection = projectionPlane;
            settings = implSettings;
            layer = layerVisuBaseItemId;

            settings.ThemeChanged += OnThemeChanged;
            settings.ThemeIdsChanged += OnThemeItemsChanged;

            source.Body.Orientation.Changed += OnFirstTransformChanged;
            source.Body.Position.Changed += OnSecondTransformChanged;
            source.StateChanged += OnStateChanged;
            // The stored normal and the world direction of the plane's unit x step are the
            // baseline that OnProjectionMoved compares against.
            lastScale = projection.Location.Normal;
            lastDirection = projection.Location.ToWorldPoint(new EventRunner.Point2D(1.0, 0.0)) - projection.Location.ToWorldPoint(EventRunner.Point2D.Zero());
            projection.Moved += OnProjectionMoved;
            UpdateOutlineColor();
            UpdatePosition();
            RebuildOutlines();
        }

        /// <summary>
        /// Draw order is the id passed in by the factory, not a value from a layer map.
        /// </summary>
        public override int Depth => this.layer;

        public override ICollection<s4dtg.IDrawable> Lines => this.outlines;

        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

        /// <summary>
        /// Line widths are in physical units, while points and images use data units.
        /// </summary>
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Physical;

        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

        private readonly IFrameSource source;

        private readonly IProjectionModel projection;

        private readonly s4dti.ThemeManager settings;

        private s4dti.IPaint outlineColor;

        private EventRunner.Point3D lastScale;

        private EventRunner.Point3D lastDirection;

        private readonly int layer;

        private List<s4dtg.IDrawable> outlines;

        /// <summary>
        /// Unsubscribes from all sources and disposes the projection.
        /// </summary>
        public void Dispose()
        {
            source.Body.Orientation.Changed -= OnFirstTransformChanged;
            source.Body.Position.Changed -= OnSecondTransformChanged;
            source.StateChanged -= OnStateChanged;
            projection.Moved -= OnProjectionMoved;

            // The projection is disposed here because the factory creates a separate one for each
            // visual and hands it over.
            projection.Dispose();
            settings.ThemeChanged -= OnThemeChanged;
            settings.ThemeIdsChanged -= OnThemeItemsChanged;
        }

        private void UpdateOutlineColor()
        {
            outlineColor = settings.GetColor("SideView_SoundSource_OutlineColor_Shifted");
        }

        private void OnThemeChanged()
        {
            UpdateOutlineColor();
            RebuildOutlines();
            OnContentChanged();
        }

        private void OnThemeItemsChanged(List<long> items)
        {
            UpdateOutlineColor();
            RebuildOutlines();
            OnContentChanged();
        }

        private void OnStateChanged(Severity2 state)
        {
            // Only Severity2.Low triggers a rebuild; every other state is ignored.
            switch (state)
            {
                case Severity2.Low:
                    RebuildOutlines();
                    OnContentChanged();
                    break;
            }
        }

        private void OnSecondTransformChanged()
        {
            UpdatePosition();
        }

        private void OnFirstTransformChanged()
        {
            RebuildOutlines();
        }


        private void OnProjectionMoved()
        {
            var yf = projection.Location.ToWorldPoint(new EventRunner.Point2D(1.0, 0.0)) - projection.Location.ToWorldPoint(EventRunner.Point2D.Zero());
            // Either the normal or the axis must move by a length greater than 0.0001; smaller
            // drifts keep the existing lines and only move the frame.
            if ((lastScale - projection.Location.Normal).Length > 0.0001 || (lastDirection - yf).Length > 0.0001)
            {
                lastScale = projection.Location.Normal;
                lastDirection = projection.Location.ToWorldPoint(new EventRunner.Point2D(1.0, 0.0)) - projection.Location.ToWorldPoint(EventRunner.Point2D.Zero());
                RebuildOutlines();
            }
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            // The world origin, passed through the body's Inverse, is projected into the plane and
            // becomes the frame offset, so the cell lines are drawn relative to that point.
            var toWorld = projection.Location.ProjectToPlane(source.Body.Inverse(EventRunner.Point3D.Zero()));
            Layout.Frame.Offset = toWorld;
        }

        private void RebuildOutlines()
        {
            // A new list replaces the old one instead of being cleared, so Lines returns the fresh
            // list after each rebuild; with no cells the list stays empty.
            outlines = new List<s4dtg.IDrawable>();

            foreach (var cell in source.Cells)
            {
                // Each cell end is offset by the body orientation before projection; the body
                // position is not applied here, because it enters through the frame offset.
                EventRunner.Point2D beginAbs = projection.Location.ProjectToPlane(source.Body.Orientation.Offset(cell.Start));
                EventRunner.Point2D endAbs = projection.Location.ProjectToPlane(source.Body.Orientation.Offset(cell.End));
                var outlineItem = new s4dtd.LineShape(new[] { beginAbs, endAbs }, outlineColor){Width = DisplayUnits.PixelSizeMeters};
                outlines.Add(outlineItem);
            }

            OnContentChanged();
        }
    }

    internal static class DisplayUnits
    {
        /// <summary>
        /// A fixed length per screen pixel, used here as the outline width and scaled by
        /// SoundSourceVisual2.
        /// </summary>
        public static double PixelSizeMeters => 0.0002645833333333333;
    }
}
