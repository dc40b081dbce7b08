/*
 * Contract for queueing parameterless actions, with Flush and Clear, started and stop-requested
 * flags, and a Drained event.
 */
using System;

namespace Agents
{
    public interface IActionQueue
    {
        event Action Drained;
        bool IsStarted { get; }
        bool IsStopRequested { get; }
        void Enqueue(Action action);
        void Flush();
        void Clear();
    }
}
