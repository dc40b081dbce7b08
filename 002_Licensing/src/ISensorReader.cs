/*
 * Disposable grid settings: type, distance, spacing, auto-size mode and snap distance. It has four
 * change events, and none of them is named after SnapDistance.
 */
using System;

namespace Licensing
{
    internal interface ISensorReader : IDisposable
    {
        Licensing.SensorState GridType { get; }
        double GridDistance { get; }
        double GridSpacing { get; }
        Licensing.SensorMode GridAutoSize { get; }
        int SnapDistance { get; }
        event System.Action GridSideChanged;
        event System.Action GridDistanceChanged;
        event System.Action GridSpacingChanged;
        event System.Action GridAutoSizeChanged;
    }
}
