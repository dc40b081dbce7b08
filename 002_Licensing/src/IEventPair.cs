/*
 * Generic progress counters, total and completed, with a ProgressChanged event that carries a T.
 */
using System;

namespace Licensing
{
    internal interface IEventPair<T>
    {
        T TotalCount { get; set; }
        T CompletedCount { get; set; }
        event System.Action<T> ProgressChanged;
    }
}
