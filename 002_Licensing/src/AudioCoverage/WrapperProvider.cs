/*
 * Exported through MEF. Each call wraps the panel in a new HeightLimitMonitor that uses the flag
 * provider injected at construction.
 */
using mef = System.ComponentModel.Composition;
using Licensing;

namespace AudioCoverage
{
    [mef.Export]
    internal class WrapperProvider : IEvaluator
    {
        private readonly IFlagProvider flagProvider;

        public WrapperProvider(IFlagProvider flagProvider)
        {
            this.flagProvider = flagProvider;
        }

        public IVoiceStatus Compute(IPanelModel panel)
        {
            return new HeightLimitMonitor(panel, flagProvider);
        }
    }
}
