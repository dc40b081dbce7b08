/*
 * Moves a panel model's layout to posted 3D points. X and Y are snapped through the composite
 * constraint, the point is stored as an offset from the layout origin, and the orientation read at
 * construction is put back after every move.
 */
using System;
using System.Drawing;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using Persistence2;

namespace Licensing
{
    internal class SoundSourcePositioner : IMessageSink2
    {
        private readonly IPanelModel soundSource;
        private readonly CompositeConstraint constraint;
        private readonly Paths.Rotation direction;
        public SoundSourcePositioner(IPanelModel soundSource, CompositeConstraint constraint)
        {
            ArgumentGuard.ThrowIfNullNamed(soundSource, "soundSource");
            this.soundSource = soundSource;
            // The orientation is captured once here, so every Post restores this rotation, even if
            // it was changed after construction.
            this.direction = new Paths.Rotation(this.soundSource.Layout.Orientation);
            this.constraint = constraint;
        }

        public void Post(Point3D position)
        {
            // X and Y pass through float, so they keep about seven significant digits; Z stays
            // double.
            PointF worldPoint = new PointF(Convert.ToSingle(position.X), Convert.ToSingle(position.Y));
            // The posted point is its own only snap candidate, with no segments and right
            // alignment.
            PointF pointF = PointConstraint.ApplySnap(worldPoint, this.constraint, new[]
                                                                 {
                                                                     worldPoint
                                                                 }, new Segment[0], Alignment2.Right);
            position = new Point3D(pointF.X, pointF.Y, position.Z);
            // The stored value is an offset relative to Origin, not the absolute point.
            Point3D value = position - this.soundSource.Layout.Position.Origin;
            this.ApplyPosition(value);
            this.soundSource.Layout.Orientation.Assign(this.direction);
        }

        private void ApplyPosition(Point3D offset)
        {
            this.soundSource.Layout.UpdatePosition(new Translation(offset));
        }
    }
}
