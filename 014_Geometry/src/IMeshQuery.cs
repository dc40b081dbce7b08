/*
 * Contract for a persistable geometry object that answers queries at 2D points: whether a point is
 * valid, its 3D location, and two scalar measures. It also exposes a rectangle and a box, and
 * splits itself by a plane into range mappers.
 */
using System;
using System.Collections.Generic;

namespace Geometry
{
    public interface IMeshQuery : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        Rectangle Mesh
        {
            get;
        }

        Box Index
        {
            get;
        }

        bool IsValid(Vector2 point);

        Vector3 Locate(Vector2 point);

        IList<IRangeMapper> Partition(Plane plane);

        double Measure(Vector2 point);

        double Weigh(Vector2 point);
    }
}
