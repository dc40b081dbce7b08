/*
 * Internal contract for a persistable geometry object that maps 2D points and raises Updated when
 * it changes.
 */
using LibTessDotNet.Double;
using System;

namespace Geometry
{
    internal interface IChangeNotifier : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        event Action Updated;

        Vector2 Apply(Vector2 point);
    }
}
