using Signals;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The optimised result of one route: the filter <see cref="yaft"/> imported as a beam.
    /// </summary>
    public interface hfal
    {
        TransferFunction yaft { get; }
    }
}
