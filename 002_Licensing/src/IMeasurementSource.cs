/*
 * Disposable source of level flags and the highest level interval, with a LevelsChanged event.
 */
using System;

namespace Licensing
{
    internal interface IMeasurementSource : IDisposable
    {
        Licensing.ViewFlags2 Levels { get; }
        event System.Action LevelsChanged;
        double HighestLevelInterval { get; }
    }
}
