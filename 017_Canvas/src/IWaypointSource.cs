using System;
using System.Collections.Generic;
using s4co;

namespace Canvas
{
    /// <summary>
    /// Exposes waypoints and raises Changed to signal that they were updated.
    /// </summary>
    public interface IWaypointSource
    {
        System.Collections.Generic.IEnumerable<Waypoint> Waypoints { get; }
        event Action Changed;
    }
}
