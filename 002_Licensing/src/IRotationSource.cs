/*
 * Disposable read-write remaining-time mode with a change event.
 */
using System;

namespace Licensing
{
    public interface IRotationSource : IDisposable
    {
        s4fgi.RemainingTimeMode RemainingTimeMode { get; set; }
        event System.Action RemainingTimeModeChanged;
    }
}
