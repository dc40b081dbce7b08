/*
 * Exported factory that gives each sound source its own new SoundSourceHeightAdjuster. All
 * adjusters share the one injected display info factory.
 */
namespace Licensing {
    [global::System.ComponentModel.Composition.Export]
    internal class SoundSourceAdjusterFactory: IDeltaApplierFactory {
        private readonly IDisplayInfoFactory displayInfoFactory;

        public SoundSourceAdjusterFactory( IDisplayInfoFactory displayInfoFactory ) {
            this.displayInfoFactory = displayInfoFactory;
        }

        public IDeltaApplier CreateDeltaApplier( IPanelModel soundSource ) {
            return new SoundSourceHeightAdjuster( soundSource, this.displayInfoFactory );
        }
    }
}
