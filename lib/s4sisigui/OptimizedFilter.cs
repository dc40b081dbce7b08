using Signals;
using S4.SignalNetwork.Objects.Interfaces;

namespace s4sisigui
{
    /// <summary>
    /// The filter an optimisation run gives one route.
    /// </summary>
    public class OptimizedFilter : hfal
    {
        public OptimizedFilter(TransferFunction filter)
        {
            yaft = filter;
        }

        public TransferFunction yaft { get; }
    }
}
