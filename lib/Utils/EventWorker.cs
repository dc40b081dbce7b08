using System;
using Agents;

namespace Utils
{
    /// <summary>
    /// Runs the enqueued action once when it is enqueued (the start of the state machine) and again each
    /// time Flush asks for it, on the thread that flushes. Flushes made
    /// while a run is going are merged into one more run after it. Clear asks the queue to stop: the
    /// next run that starts after it is the last one, and Drained is raised once when it ends.
    /// PoolWorker and ThreadWorker run the same way on other threads.
    /// </summary>
    public class EventWorker : IActionQueue
    {
        private readonly object syncRoot = new object();
        private Action action;
        private bool started;
        private bool stopRequested;
        private bool running;
        private bool pending;
        private bool drained;

        public event Action Drained;

        public bool IsStarted
        {
            get { lock (syncRoot) return started; }
        }

        public bool IsStopRequested
        {
            get { lock (syncRoot) return stopRequested; }
        }

        public void Enqueue(Action action)
        {
            lock (syncRoot)
            {
                this.action += action;
                started = true;
            }
            Flush();
        }

        public void Flush()
        {
            lock (syncRoot)
            {
                if (action == null || drained)
                {
                    return;
                }
                if (running)
                {
                    pending = true;
                    return;
                }
                running = true;
            }
            Dispatch(Run);
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                stopRequested = true;
            }
        }

        /// <summary>
        /// Starts one run; this worker runs it at once on the calling thread.
        /// </summary>
        protected virtual void Dispatch(Action run)
        {
            run();
        }

        private void Run()
        {
            while (true)
            {
                bool last;
                lock (syncRoot)
                {
                    last = stopRequested;
                }
                action();
                lock (syncRoot)
                {
                    if (pending)
                    {
                        pending = false;
                        continue;
                    }
                    running = false;
                    if (!last)
                    {
                        return;
                    }
                    drained = true;
                }
                Drained?.Invoke();
                return;
            }
        }
    }
}
