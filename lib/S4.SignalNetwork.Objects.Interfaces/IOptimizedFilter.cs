using Signals;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The optimised result of one route: the filter <see cref="Filter"/> imported as a beam.
    /// </summary>
    public interface IOptimizedFilter
    {
        TransferFunction Filter { get; }
    }
}
