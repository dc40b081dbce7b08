/*
 * Presents a panel's layout position and orientation as vector and quaternion values. Both are
 * cached in fields and refreshed from the panel's change events. The setters write the new value
 * into the cache and into the panel layout. Up and Front are not cached; each read takes a fresh
 * direction from the panel.
 */
using System;
using BRASATRA.Plugin.PositionOrientation;

namespace Licensing
{

    /// <inheritdoc />
    internal class PositionOrientationAdapter : IPositionOrientation
    {
        private readonly IPanelModel panel;
        private Vector position;
        private Quaternion orientation;

        /// <inheritdoc />
        public PositionOrientationAdapter(IPanelModel panel)
        {
            this.panel = panel;
            panel.Layout.Position.Changed += OnPositionChanged;
            panel.Layout.Orientation.Changed += OnOrientationChanged;
            // Calling both handlers here fills the cached fields before the first read, instead of
            // leaving default vector and quaternion values.
            OnPositionChanged();
            OnOrientationChanged();
        }

        /// <inheritdoc />
        public Vector Position
        {
            get => position;
            set
            {
                position = value;
                panel.Layout.Position.Origin = new s4co.Point3D(value.X, value.Y, value.Z);
            }
        }

        /// <inheritdoc />
        public Quaternion Orientation
        {
            get => orientation;
            set
            {
                orientation = value;
                // The quaternion's W becomes the real part; OnOrientationChanged reads it back
                // from Real and the vector part in the same order.
                panel.Layout.Orientation.Assign(new s4ge.Rotation(new s4ge.DualNumber(orientation.W, orientation.X, orientation.Y, orientation.Z)));
            }
        }

        /// <inheritdoc />
        public Vector Up
        {
            get
            {
                // The direction is read from the panel on every get, so it follows layout changes
                // without an event.
                var direction = panel.Right;
                return new Vector(direction.X, direction.Y, direction.Z);
            }
        }

        /// <inheritdoc />
        public Vector Front
        {
            get
            {
                var direction = panel.Left;
                return new Vector(direction.X, direction.Y, direction.Z);
            }
        }

        /// <inheritdoc />
        public event Action PositionChanged;

        /// <inheritdoc />
        public event Action OrientationChanged;

        private void OnOrientationChanged()
        {
            var rotation = panel.Layout.Orientation.Quaternion;
            orientation = new Quaternion(rotation.Real, rotation.Vector.X, rotation.Vector.Y, rotation.Vector.Z);
            s4co.EventRaiser.Raise(OrientationChanged);
        }

        private void OnPositionChanged()
        {
            var transform = panel.Layout.Position;
            position = new Vector(transform.MinX, transform.MaxX, transform.Tolerance);
            s4co.EventRaiser.Raise(PositionChanged);
        }
    }
}
