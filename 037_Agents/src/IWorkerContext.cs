/*
 * Disposable context that supplies work items, a root item, a timeout and a thread priority;
 * Cancel takes a CancellationToken.
 */
using System;
using System.Threading;

namespace Agents
{
    public interface IWorkerContext : IDisposable
    {
        System.Collections.Generic.IEnumerable<IWorkItem> Items { get; }
        IWorkItem Root { get; }
        TimeSpan Timeout { get; }
        ThreadPriority Priority { get; }

        void Cancel(CancellationToken token);

    }

}
