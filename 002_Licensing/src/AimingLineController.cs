/*
 * Keeps a projection frame aligned with the line from the preset source's Secondary point to its
 * Primary point, and keeps a 2D bounds box sized to that line's length and the scalable's current
 * factor. The constructor subscribes to scaling, save and close events, builds the frame, and then
 * sets the orientation and size once so both are correct before any event arrives. Frame changes
 * are passed on through Changed, and Dispose removes the three subscriptions made on the scalable
 * and the preset source.
 */
namespace Licensing
{
    using System;
    using S4.Core;
    using Point3D = S4.Core.Point3D;
    using global::Geometry;

    internal class AimingLineController : IScope2, IDisposable
    {
        private readonly IScalable scalable;
        private readonly IPresetSource presetSource;
        private readonly PositionOrientation2 connector = new PositionOrientation2();
        /// <summary>
        /// The box starts as an all-default rectangle, and only its Max corner is rewritten later,
        /// so Min stays at its default value.
        /// </summary>
        private readonly ViewBounds viewBounds = new ViewBounds(default(Point2D), default(Point2D));
        private ProjectionFrame projectionFrame;

        public AimingLineController(IPresetSource presetSource,
            IScalable scalable)
        {
            this.scalable = scalable;
            this.scalable.Scaled += this.UpdateSize;
            this.presetSource = presetSource;
            this.presetSource.Saved += this.Refresh;
            this.presetSource.Closed += this.Refresh;
            // The frame is built and subscribed before the connector's orientation is written, so
            // any FrameChanged raised by that write already reaches Changed.
            this.CreateFrame();
            this.UpdateOrientation();
            this.UpdateSize();
        }
        public PlaneWithCoordinateSystem LineGeometry => this.projectionFrame.Frame;
        public AnchorFrame Position => this.viewBounds;
        public event Action Changed;
        public void Dispose()
        {
            this.scalable.Scaled -= this.UpdateSize;
            this.presetSource.Saved -= this.Refresh;
            this.presetSource.Closed -= this.Refresh;
        }
        private void CreateFrame()
        {
            this.projectionFrame = new ProjectionFrame(this.connector,
                new Point3D(1.0d,
                    0.0d,
                    0.0d),
                new Point3D(0.0d,
                    0.0d,
                    1.0d));
            this.projectionFrame.FrameChanged += this.OnFrameChanged;
        }
        /// <summary>
        /// Saving or closing a preset can move either point, so both the length and the heading are
        /// recomputed.
        /// </summary>
        private void Refresh()
        {
            this.UpdateSize();
            this.UpdateOrientation();
        }
        private void OnFrameChanged()
        {
            this.Changed?.Invoke();
        }
        private void UpdateSize()
        {
            // The length is the distance between the two points: Primary (3,4) and Secondary (0,0)
            // give 5, so Max becomes (5, Factor).
            double length = (this.presetSource.Secondary - this.presetSource.Primary).Length;
            this.viewBounds.Set(this.viewBounds.Min, new Point2D(length,
                this.scalable.Factor));
        }
        private void UpdateOrientation()
        {
            // Atan2 of Primary minus Secondary gives the heading from Secondary toward Primary:
            // Primary (0,1) and Secondary (0,0) give π/2, a quarter turn about the Z axis.
            double dx = this.presetSource.Primary.X - this.presetSource.Secondary.X;
            double angle = Math.Atan2(this.presetSource.Primary.Y - this.presetSource.Secondary.Y,
                dx);
            this.connector.Orientation.Assign(new Rotation(new Point3D(0.0d,
                0.0d,
                1.0d),
                angle));
            // The origin sits on Secondary with Z pinned to 0, so the line lies in the XY plane.
            this.connector.Position.Origin = new Point3D(this.presetSource.Secondary.X,
                this.presetSource.Secondary.Y,
                0.0d);
        }
    }
}
