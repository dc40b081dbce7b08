/*
 * Draws the cells of a frame source as lines projected into a plane, and marks the visual Selected
 * while the database value equals the source's tag. The lines are built once in plane coordinates
 * and then kept in place by moving and rotating the frame as the body or the plane changes. They
 * are rebuilt only on theme changes, on the Low state, or when the plane normal changes. The
 * constructor subscribes to all events, then sets the highlight and the color before building the
 * lines, which need the color. Last it positions the frame, which needs the direction stored by
 * the rebuild. Dispose detaches every handler it attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Shows the outlines of a sound source in the projection plane, highlighted while it is the selected item.
    /// </summary>
    internal class SoundSourceVisual2 : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceVisual2"/> class.
        /// </summary>
        /// <param name="flagging">The flagging.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="layerInfo">The layer info.</param>
        /// <param name="database">The database.</param>
        /// <param name="impl_settings">The settings.</param>
        public SoundSourceVisual2(IFrameSource flagging, IPositionable projectionPlane, IIntMap layerInfo, IValueHolder3 database, s4dti.ThemeManager impl_settings)
        {
            this.PointUnit = s4dtg.Alignment2.Data;

            // Draw order is taken once from the layer map's Dimension2250 value.
            this.layer = layerInfo.Dimension2250;
            this.projectionPlane = projectionPlane;
            this.projectionPlane.Moved += this.OnProjectionMoved;

            this.database = database;
            this.database.ValueChanged += OnSelectionChanged;

            this.settings = impl_settings;
            this.settings.ThemeChanged += this.OnThemeChanged;
            this.settings.ThemeIdsChanged += OnThemeItemsChanged;

            this.flagging = flagging;
            this.flagging.Body.Changed += OnBodyChanged;
            this.flagging.Body.Orientation.Changed += this.OnFirstTransformChanged;
            this.flagging.Body.Position.Changed += this.OnSecondTransformChanged;
            this.flagging.StateChanged += OnStateChanged;

            this.UpdateColorVariant();
            this.UpdateOutlineColor();
            this.RebuildOutlines();
            this.UpdatePosition();
        }

        public override int Depth => this.layer;

        public override s4dr.HighlightState Highlight => this.colorVariant;

        public override ICollection<s4dtg.IDrawable> Lines => this.outlines;

        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Physical;

        private readonly int layer;

        private readonly IFrameSource flagging;

        private readonly IPositionable projectionPlane;

        private readonly IValueHolder3 database;

        private s4dti.IPaint outlineColor;

        private readonly s4dti.ThemeManager settings;

        private s4dr.HighlightState colorVariant;

        private EventRunner.Point3D lastScale;

        private EventRunner.Point3D lastDirection;

        /// <summary>
        /// The same list instance is kept and refilled, so the Lines collection handed out stays
        /// the same object.
        /// </summary>
        private readonly IList<s4dtg.IDrawable> outlines = new List<s4dtg.IDrawable>();

        public void Dispose()
        {
            this.flagging.Body.Changed -= OnBodyChanged;
            this.flagging.Body.Orientation.Changed -= this.OnFirstTransformChanged;
            this.flagging.Body.Position.Changed -= this.OnSecondTransformChanged;
            this.flagging.StateChanged -= OnStateChanged;
            this.projectionPlane.Moved -= this.OnProjectionMoved;
            this.database.ValueChanged -= OnSelectionChanged;
            this.settings.ThemeChanged -= this.OnThemeChanged;
            this.settings.ThemeIdsChanged -= OnThemeItemsChanged;
        }

        private void OnStateChanged(Severity2 state)
        {
            // Low rebuilds the lines, repositions the frame and notifies; other states are
            // ignored.
            if (state == Severity2.Low)
                Refresh();
        }

        private void UpdateColorVariant()
        {
            // The source is highlighted only while the held value equals its tag. The appearance
            // notification is raised on every call, even when the state has not changed.
            this.colorVariant = database.Value == this.flagging.Tag
                ? s4dr.HighlightState.Selected
                : s4dr.HighlightState.None;
            this.OnAppearanceChanged();
        }

        private void Refresh()
        {
            this.RebuildOutlines();
            this.UpdatePosition();
            this.OnContentChanged();
        }

        private void OnSecondTransformChanged()
        {
            this.UpdatePosition();
        }

        private void OnFirstTransformChanged()
        {
            this.UpdatePosition();
        }

        private void OnBodyChanged()
        {
            this.UpdatePosition();
        }

        private void OnThemeChanged()
        {
            this.UpdateOutlineColor();
            this.RebuildOutlines();
            this.OnContentChanged();
        }

        private void OnThemeItemsChanged(IList<long> items)
        {
            this.UpdateOutlineColor();
            this.RebuildOutlines();
            this.OnContentChanged();
        }

        private void OnSelectionChanged(object value)
        {
            this.UpdateColorVariant();
        }

        private void OnProjectionMoved()
        {
            // Only the normal is compared. A rotation of the plane about its normal leaves the
            // lines as they were built, and the frame angle set in UpdatePosition takes it up.
            if ((this.projectionPlane.Location.Normal - this.lastScale).Length > 0.0001)
            {
                this.RebuildOutlines();
                this.OnContentChanged();
            }
            this.UpdatePosition();
        }

        private static EventRunner.Point3D GetAxis(Paths.PlaneWithCoordinateSystem bounds)
        {
            // The world vector of one unit along the plane's x axis, used to detect rotation
            // within the plane.
            return bounds.ToWorldPoint(new EventRunner.Point2D(1.0, 0.0)) - bounds.ToWorldPoint(EventRunner.Point2D.Zero());
        }

        private void UpdateOutlineColor()
        {
            this.outlineColor = this.settings.GetColor("SideView_SoundSource_OutlineColor");
        }

        private void RebuildOutlines()
        {
            // The baseline normal and axis are stored at each rebuild, so later rotation is
            // measured from the plane state the lines were projected in.
            this.lastScale = this.projectionPlane.Location.Normal;
            this.lastDirection = GetAxis(projectionPlane.Location);
            this.outlines.Clear();
            // Each cell is mapped to a plane interval and turned into a two-point line in the
            // current outline color.
            List<s4dtd.LineShape> list = flagging.Cells.Select(ProjectCell).ToArray().Select(CreateLine).ToList();
            foreach (var i in list)
                outlines.Add(i);
        }

        private void UpdatePosition()
        {
            var toWorld = this.projectionPlane.Location.ProjectToPlane(this.flagging.Body.Inverse(EventRunner.Point3D.Zero()));
            this.Layout.Frame.Offset = toWorld;

            var lhs = GetAxis(projectionPlane.Location);
            var rhs = this.lastDirection;
            // The rotation that carries the current plane axis onto the axis stored at the last
            // rebuild is composed with the rotation of the body orientation.
            var offset = Paths.Rotation.FromVectors(lhs, rhs);
            var offsetProj = new Paths.Rotation(flagging.Body.Orientation.Position, flagging.Body.Orientation.Weight);
            offsetProj.Compose(offset);

            var offsetZoom = offsetProj.Position;
            var l = offsetProj.Weight;
            // Angles at or below 1E-4 are used as they are; larger ones are scaled by the product
            // of the plane normal and the composed rotation's axis before becoming the frame
            // angle.
            if (l > 1E-4)
                l *= projectionPlane.Location.Normal * offsetZoom;

            this.Layout.Frame.Angle = l;
        }

        private Paths.Interval ProjectCell(Paths.Body cell)
        {
            return TransformExtensions.MapFramePoints(this.projectionPlane.Location, cell);
        }

        private s4dtd.LineShape CreateLine(Paths.Interval interval)
        {
            // Outlines are 1.8 times the pixel length wide, in physical line units.
            return new s4dtd.LineShape(new[] { interval.Start, interval.End }, this.outlineColor, 1.8 * DisplayUnits.PixelSizeMeters, s4dtg.FillMode.sold, s4dtg.LineEnd.None);
        }
    }
}
