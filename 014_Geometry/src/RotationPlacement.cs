namespace Geometry
{
    /// <summary>
    /// Applies a target rotation while conforming to the rotation's fixed point.
    /// </summary>
    public class RotationPlacement
    {
        private readonly PositionSystem rotationPosition;
        private readonly Rotation rotation;

        /// <summary>
        /// Constructs a degree of rotation relationship
        /// </summary>
        /// <param name="rotationPosition">The position used when rotating (around the rotation position vector's head)</param>
        /// <param name="rotation">The rotation to be applied.</param>
        public RotationPlacement(PositionSystem rotationPosition, Rotation rotation)
        {
            // Both arguments are checked here, so ApplyTo can use them without null checks.
            ArgumentGuard.ThrowIfNullNamed(rotationPosition, "rotationPosition");
            ArgumentGuard.ThrowIfNullNamed(rotation, "rotation");

            this.rotationPosition = rotationPosition;
            this.rotation = rotation;
        }

        /// <summary>
        /// Applies the rotation to the specified target around the fixed rotation position.
        /// </summary>
        /// <param name="target">The target.</param>
        public void ApplyTo(PositionOrientation2 target)
        {
            // Back translate so (0, 0, 0) falls on the rotation position
            var rotationOriginTranslation = this.rotationPosition.Position.Origin;
            // Moves the target into coordinates whose origin is the pivot. For example, pivot
            // (1,0,0) and target (2,0,0) give (1,0,0), which a 90 degree turn about Z maps to
            // (0,1,0) and then (1,1,0).
            var point = target.Position.Origin - rotationOriginTranslation;
            
            // Rotate using the calculated rotation
            var rotatedPoint = this.rotation.Offset(point);
            
            // Translate back out so the rotation conforms to the point
            target.Position.Origin = rotatedPoint + rotationOriginTranslation;
            // The orientation is composed after the position is moved, so the target both orbits
            // the pivot and turns by the same rotation.
            target.Orientation.Compose(this.rotation);
        }
    }
}
