/*
 * Disposable handle with an audible flag and an AudibleChanged event.
 */
using System;

namespace Licensing
{
    internal interface IHandle : IDisposable
    {
        bool IsAudible { get; }
        event System.Action AudibleChanged;
    }
}
