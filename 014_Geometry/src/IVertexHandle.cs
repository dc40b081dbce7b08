/*
 * Contract for a handle that has a weight and a position and offsets 3D points.
 */
namespace Geometry
{
    public interface IVertexHandle
    {
        double Weight { get; }
        Vector3 Position { get; }

        Vector3 Offset(Vector3 point);
    }
}
