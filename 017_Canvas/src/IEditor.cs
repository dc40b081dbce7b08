/*
 * Disposable editor contract that exposes an opaque context and zoom, pan and rotation values. It
 * also gives the current segment, view, waypoint source and selection. Events cover vertex and
 * edge changes, moves, saving, loading and closing.
 */
using System;
using S4.Core;

namespace Canvas
{
    public interface IEditor : IDisposable
    {
        object Context { get; }
        event Action<Vertex> NodeAdded;
        event Action<Vertex> NodeRemoved;
        event Action<Vertex> EdgeAdded;
        event Action<Vertex> EdgeRemoved;
        event Action<Vertex> Moved;
        event Action Saved;
        event Action Loaded;
        event Action Closed;
        ISegment Segment { get; }
        IView View { get; }
        double Zoom { get; }
        double Pan { get; }
        double Rotation { get; }
        IWaypointSource Source { get; }
        Selector<ISelectable> Selection { get; }
    }
}
