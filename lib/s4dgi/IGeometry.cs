using System;

namespace s4dgi
{
    /// <summary>
    /// A geometry that can change: its element count, the version that rises with each change, and
    /// the events for a change and for cached drawings becoming invalid.
    /// </summary>
    public interface IGeometry
    {
        int Count { get; }

        ulong Version { get; }

        event Action Changed;

        event Action Invalidated;
    }
}
