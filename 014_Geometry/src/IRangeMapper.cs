/*
 * Contract for a persistable geometry object over a pair of doubles that bound a range. It tests
 * whether a value is in the range, evaluates a scalar, and maps a value to a 3D point.
 */
using System;

namespace Geometry
{
    public interface IRangeMapper : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        Tuple<double, double> Range
        {
            get;
        }

        bool Contains(double value);

        double Evaluate(double value);

        Vector3 Map(double value);
    }
}
