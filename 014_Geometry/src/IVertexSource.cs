/*
 * Contract that exposes an x-range, a tolerance, an origin and a point offset, with an event
 * raised on change.
 */
using System;

namespace Geometry
{
    public interface IVertexSource
    {
        event Action Changed;

        double MinX { get; }

        Vector3 Offset(Vector3 point);

        double MaxX { get; }

        double Tolerance { get; }

        Vector3 Origin { get; }
    }
}
