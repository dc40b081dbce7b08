/*
 * Runs a supplied function on its own thread and exposes the outcome as a task. A returned value
 * completes the task, an exception faults it, and Cancel marks it canceled and aborts the thread.
 * Completion and cancellation take the same lock, so whichever reaches the task first fixes its
 * final state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Geometry
{
    internal class BackgroundCalculation<T> : IAsyncLoader<T>
    {
        private readonly TaskCompletionSource<T> _taskCompletionSource;
        private readonly object _writeLock = new object();
        private Thread _worker;

        public BackgroundCalculation()
        {
            _taskCompletionSource = new TaskCompletionSource<T>();
        }

        public Task<T> ResultTask => _taskCompletionSource.Task;

        public void Cancel()
        {
            // Imagine a race condition where the thread returns but before cancellation and the cancellation throws an exception
            lock (_writeLock)
            {
                // TrySetCanceled returns false once a result or exception is set, so the body runs
                // at most once and aborts only when cancellation won.
                while (_taskCompletionSource.TrySetCanceled())
                {
                    _worker.Abort();
                    return;
                }
            }
        }

        public void Start(Func<T> t)
        {
            _worker = new Thread(new ThreadStart(() =>
            {
                try
                {
                    T result = t();

                    lock (_writeLock)
                        _taskCompletionSource.TrySetResult(result);
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    lock (_writeLock)
                        _taskCompletionSource.TrySetException(ex);
                }
            }));
            _worker.Start();
        }
    }
}
