/*
 * Contract for reducing a sequence of points to one plane that carries its own coordinate system.
 */
using LibTessDotNet.Double;
using System.Collections.Generic;

namespace Geometry
{
    public interface IAggregator
    {
        PlaneWithCoordinateSystem Aggregate(IEnumerable<Vector3> points);
    }
}
