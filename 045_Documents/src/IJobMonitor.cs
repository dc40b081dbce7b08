/*
 * Tracks a job's integer progress, raises text, number, completion and failure events, and allows
 * cancelling it.
 */
using System;

namespace Documents
{
    public interface IJobMonitor
    {
        int Progress { get; }

        event Action<string> TextReceived;
        event Action<int> NumberReceived;
        event Action Completed;
        event Action<Exception> Failed;

        void Cancel();
    }
}
