/*
 * Exported factory that hands its injected per-filter monitor factory to each new
 * FilterBankMonitor, so every bank monitor builds its filter monitors the same way.
 */
using System.ComponentModel.Composition;
using Equalizer.Model;

namespace Licensing
{
    [Export]
    internal class FilterBankMonitorFactory : IHandleFactoryB
    {
        private readonly IHandleFactoryC _filterElementEffectAnalyzerFactory;

        public FilterBankMonitorFactory(IHandleFactoryC filterElementEffectAnalyzerFactory)
        {
            _filterElementEffectAnalyzerFactory = filterElementEffectAnalyzerFactory;
        }

        public IHandle CreateFilterBankMonitor(FilterBank filterBank)
        {
            return new FilterBankMonitor(filterBank, _filterElementEffectAnalyzerFactory);
        }
    }
}
