/*
 * Contract for a transformable object that exposes a vertex source and a handle named Faces.
 */
namespace Geometry
{
    public interface IMeshBuilder : ITransformable
    {
        IVertexSource Vertices { get; }
        IVertexHandle Faces { get; }
    }
}
