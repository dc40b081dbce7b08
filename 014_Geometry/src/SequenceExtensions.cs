/*
 * Maps every vertex of a triangle through a coordinate system's Inverse or Forward and builds a
 * new Triangle from the results, leaving the given one unchanged.
 */
namespace Geometry
{
    public static class SequenceExtensions
    {
        public static Geometry.Triangle ApplyInverseToAll(this global::ICoordinateSystem coordinateSystem, Geometry.Triangle triangle)
        {
            return new Geometry.Triangle(System.Linq.Enumerable.Select<Geometry.Vector3, Geometry.Vector3>(triangle.Vertices, vertex => coordinateSystem.Inverse(vertex)));
        }

        public static Geometry.Triangle ApplyForwardToAll(this global::ICoordinateSystem coordinateSystem, Geometry.Triangle triangle)
        {
            return new Geometry.Triangle(System.Linq.Enumerable.Select<Geometry.Vector3, Geometry.Vector3>(triangle.Vertices, vertex => coordinateSystem.Forward(vertex)));
        }
    }
}
