/*
 * Declares contracts for drawing and route playback. A color scheme has settable colors. A route
 * holds weighted waypoints, a RunState, flags and lifecycle events. A view combines a scheme, a
 * scale and a reading, and raises Refreshed.
 */
using System;

namespace Canvas
{
    public interface IColorScheme
    {
        System.Drawing.Color Primary { get; set; }
        System.Drawing.Color Secondary { get; set; }
        System.Drawing.Color Accent { get; set; }
    }
    /// <summary>
    /// Values run 0 to 3 in sequence rather than as bit flags, so a state holds exactly one of
    /// them; a default RunState is Idle.
    /// </summary>
    public enum RunState
    {
        Idle = 0x0000,
        Running = 0x0001,
        Paused = 0x0002,
        Stopped = 0x0003
    }
    public interface IRoute
    {
        System.Collections.Generic.IEnumerable<WeightedPoint> Waypoints { get; set; }
        RunState State { get; set; }
        bool IsActive { get; set; }
        bool IsLocked { get; set; }
        bool IsVisible { get; set; }
        event Action Started, Stopped, Paused, Resumed, Reset;
    }
    public interface IView
    {
        IColorScheme Scheme { get; set; }
        double Scale { get; set; }
        IReading Reading { get; set; }
        event Action Refreshed;
    }
    public interface IReading
    {
        double Value { get; }
    }
}
