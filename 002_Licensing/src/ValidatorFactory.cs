/*
 * Exported factory that returns a new NoInputTracker for each channel it is given.
 */
using s4sogll;

namespace Licensing {
    [global::System.ComponentModel.Composition.Export]
    internal class ValidatorFactory: IPlaybackHandleFactory {
        public IPlaybackHandle CreatePlaybackHandle( Channel channel ) {
            return new NoInputTracker( channel );
        }
    }
}
