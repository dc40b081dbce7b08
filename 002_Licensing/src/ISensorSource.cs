/*
 * Disposable scale settings: level-view sync, auto scale, and lower and upper limits, each paired
 * with its own change event.
 */
using System;

namespace Licensing
{
    internal interface ISensorSource : IDisposable
    {
        bool SynchronizeWithLevelView { get; }
        bool ScaleAuto { get; }
        double LowerLimit { get; }
        double UpperLimit { get; }
        event System.Action SynchronizeWithLevelViewChanged;
        event System.Action ScaleAutoChanged;
        event System.Action LowerLimitChanged;
        event System.Action UpperLimitChanged;
    }
}
