using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// Polls a test until it gives a value other than its type's default (true, for a bool test) or
    /// the timeout has passed.
    /// </summary>
    public static class TimeoutManager
    {
        /// <param name="test">Polled until it gives a non-default value.</param>
        /// <param name="timeout">TimeSpan.MaxValue waits for ever.</param>
        /// <param name="onSuccess">Gets the value that ended the wait; may be null.</param>
        /// <param name="onTimeout">Called once when the timeout has passed; may be null.</param>
        /// <param name="onRetry">Called after each failed test; may be null.</param>
        /// <param name="pollInterval">The wait between two tests; default 10 ms.</param>
        public static void TestAgainstTimeout<T>(Func<T> test, TimeSpan timeout, Action<T> onSuccess, Action onTimeout,
            Action onRetry = null, TimeSpan pollInterval = default)
        {
            var interval = pollInterval > TimeSpan.Zero ? pollInterval : TimeSpan.FromMilliseconds(10);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var result = test();
                if (!EqualityComparer<T>.Default.Equals(result, default(T)))
                {
                    onSuccess?.Invoke(result);
                    return;
                }
                if (watch.Elapsed >= timeout)
                {
                    onTimeout?.Invoke();
                    return;
                }
                onRetry?.Invoke();
                Thread.Sleep(interval);
            }
        }
    }
}
