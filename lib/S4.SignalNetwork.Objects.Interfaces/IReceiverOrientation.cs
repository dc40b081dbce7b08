using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Where a source stands, how it is turned and which local direction is its front.
    /// </summary>
    public interface IReceiverOrientation
    {
        Point3D Position { get; }

        Geometry.Orientation Orientation { get; }

        Point3D Forward { get; }
    }
}
