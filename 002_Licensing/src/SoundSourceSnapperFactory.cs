/*
 * Router that creates a new SoundSourceSnapper on each call, passing its four arguments straight
 * through.
 */
namespace Licensing {
    internal class SoundSourceSnapperFactory: IMessageRouter {
        public IMessageSink2 Route( IPanelModel soundSource, IObservableSeries<IPanelModel> soundSources, IDisplayInfoFactory displayInfoFactory, IDeltaApplierFactory deltaApplierFactory ) {
            return new SoundSourceSnapper( soundSource, soundSources, displayInfoFactory, deltaApplierFactory );
        }
    }
}
