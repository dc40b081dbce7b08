/*
 * Supplies a sequence of waypoints and declares a Changed event for subscribers.
 */
using System;
using System.Collections.Generic;
using S4.Core;

namespace Canvas
{
    public interface IWaypointSource
    {
        System.Collections.Generic.IEnumerable<Waypoint> Waypoints { get; }
        event Action Changed;
    }
}
