/*
 * Exported factory that wraps the given filter bank in a new AudibleStateMonitor on each call; the
 * caller owns the result and must dispose it.
 */
using System.ComponentModel.Composition;
using Equalizer.Model;

namespace Licensing
{
    [Export]
    internal class AudibleStateMonitorFactory : IHandleFactoryA
    {
        public IHandle CreateAudibleStateMonitor(FilterBank filterBank)
        {
            return new AudibleStateMonitor(filterBank);
        }
    }
}
