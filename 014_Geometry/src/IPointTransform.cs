namespace Geometry
{
    public interface IPointTransform : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Maps a single point; the persistence base interfaces give it the same shared contracts as
        /// the other geometry objects.
        /// </summary>
        Vector3 Offset(Vector3 point);

        /// <summary>Raised when the transform changes (002 listens to a pose's shift and turn through it).</summary>
        event System.Action Changed;
    }
}
