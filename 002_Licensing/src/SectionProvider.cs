/*
 * Produces a FilterInfoReport for a given filter bank and ready state.
 */
using Equalizer.Model;
using S4.Report;

namespace Licensing
{
    public class SectionProvider : IResultProvider
    {
        public ReportContentBase CreateSection(s4gvm.FilterBank pathSource, IReadyState readyState)
        {
            return new FilterInfoReport(pathSource, readyState);
        }
    }
}
