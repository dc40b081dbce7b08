/*
 * Contract for a disposable worker with a thread priority and an agent state. Stop and Halt are
 * marked obsolete; their attributes point callers to HaltAsync and Dispose.
 */
using System;


using System.Threading;
using System.Threading.Tasks;

namespace Agents
{
    public interface IWorker : IDisposable
    {
        System.Threading.ThreadPriority Priority { get; set; }
        Agent.AgentState State { get; }

        [Obsolete("Use HaltAsync/Dispose")]
        void Stop();
        [Obsolete("Use HaltAsync")]
        void Halt(long timeout = long.MaxValue);
        Task HaltAsync();
        /// <summary>
        /// Offered next to HaltAsync as a separate way to await the worker through a Task.
        /// </summary>
        Task FinishAsync();

    }
}
