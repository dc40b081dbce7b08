/*
 * Exported through MEF. Each Evaluate call creates a new TrackingState for the given panel,
 * sharing the injected document state.
 */
using mef = System.ComponentModel.Composition;
using Licensing;

namespace AudioCoverage
{
    [mef.Export]
    internal class StateProvider : IFlagProvider
    {
        private readonly IDocumentState state;

        public StateProvider(IDocumentState state)
        {
            this.state = state;
        }

        public IFlags Evaluate(IPanelModel panel)
        {
            return new TrackingState(panel, state);
        }
    }
}
