/*
 * Contract for mapping a 3D point through a forward mapping and an inverse mapping.
 */
namespace Geometry
{
    public interface ITransformable
    {
        Vector3 Forward(Vector3 point);
        Vector3 Inverse(Vector3 point);
    }
}
