using Signals;
using S4.SignalNetwork.Objects.Interfaces;

namespace s4sisigui
{
    /// <summary>
    /// The filter an optimisation run gives one route.
    /// </summary>
    public class OptimizedFilter : IOptimizedFilter
    {
        public OptimizedFilter(TransferFunction filter)
        {
            Filter = filter;
        }

        public TransferFunction Filter { get; }
    }
}
