/*
 * Contract for a persistable geometry object that encodes 2D points and decodes 2D points.
 */
using LibTessDotNet.Double;

namespace Geometry
{
    public interface IEntryCodec : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        Vector2 Encode(Vector2 point);

        Vector2 Decode(Vector2 point);
    }
}
