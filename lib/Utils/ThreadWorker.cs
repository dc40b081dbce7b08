using System;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// An EventWorker whose runs go to a thread of their own with the given priority; the thread is a
    /// background thread, so it does not keep the process alive.
    /// </summary>
    public class ThreadWorker : EventWorker
    {
        private readonly ThreadPriority priority;

        public ThreadWorker(ThreadPriority priority)
        {
            this.priority = priority;
        }

        protected override void Dispatch(Action run)
        {
            new Thread(() => run()) { Priority = priority, IsBackground = true }.Start();
        }
    }
}
