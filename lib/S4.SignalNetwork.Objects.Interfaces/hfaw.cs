using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A receiver the levels are calculated at; <see cref="gnao"/> is its position.
    /// </summary>
    public interface hfaw
    {
        Point3D gnao { get; }
    }
}
