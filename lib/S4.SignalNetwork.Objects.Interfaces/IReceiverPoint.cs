using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A receiver the levels are calculated at; <see cref="Position"/> is its position.
    /// </summary>
    public interface IReceiverPoint
    {
        Point3D Position { get; }
    }
}
