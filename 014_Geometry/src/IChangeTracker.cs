/*
 * Contract for a persistable geometry object with an original and a current 2D point. It tests
 * whether a point or another tracker is accepted, and raises Changed.
 */
using LibTessDotNet.Double;
using System;

namespace Geometry
{
    public interface IChangeTracker : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        event Action Changed;

        bool Accepts(Vector2 point);

        Vector2 Current { get; }

        bool Accepts(IChangeTracker other);

        Vector2 Original { get; }
    }
}
