/*
 * Moves a sound source vertically by rewriting only the Z of its origin. The requested value is
 * offset by the gap between Position.Tolerance and the source's bounding box, which is fetched
 * anew on every call.
 */
using Geometry;

namespace Licensing {
    internal class SoundSourceHeightAdjuster: IDeltaApplier {
        private readonly IPanelModel soundSource;
        private readonly IDisplayInfoFactory displayInfoFactory;

        public SoundSourceHeightAdjuster( IPanelModel soundSource, IDisplayInfoFactory soundSourceBoundingBoxFactory ) {
            ArgumentGuard.ThrowIfNullNamed( soundSource, "soundSource" );
            ArgumentGuard.ThrowIfNullNamed( soundSourceBoundingBoxFactory, "soundSourceBoundingBoxFactory" );
            this.soundSource = soundSource;
            this.displayInfoFactory = soundSourceBoundingBoxFactory;
        }

        public void ApplyIncrease( double z ) {
            // Example: Tolerance 2, box MinZ 1.5 and z 3 give a new Z of 3 + 0.5 = 3.5.
            this.SetHeight( z + this.GetBottomOffset() );
        }

        public void ApplyDecrease( double z ) {
            // Example: box MaxZ 4, Tolerance 2 and z 10 give 10 - 2 = 8.
            this.SetHeight( z - this.GetTopOffset() );
        }

        private double GetBottomOffset() {
            return soundSource.Layout.Position.Tolerance - displayInfoFactory.CreateDisplayInfo( this.soundSource ).Info.MinZ;
        }

        private double GetTopOffset() {
            return displayInfoFactory.CreateDisplayInfo( this.soundSource ).Info.MaxZ - this.soundSource.Layout.Position.Tolerance;
        }

        private void SetHeight( double value ) {
            soundSource.Layout.Position.Origin = this.soundSource.Layout.Position.Origin.WithZ( value );
        }
    }
}
