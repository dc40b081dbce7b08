namespace Geometry
{
    public interface IPointTransform : IGeometry, IAssignable, global::IChangeNotifier, IGeometricObject
    {
        /// <summary>
        /// Maps a single point; the IGeometry base interfaces give it the same shared contracts as
        /// the other geometry objects.
        /// </summary>
        Vector3 Offset(Vector3 point);
    }
}
