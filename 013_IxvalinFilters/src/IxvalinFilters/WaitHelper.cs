using System;
using System.Threading;

namespace IxvalinFilters
{
  /// <summary>
  ///   Helpers for waiting on conditions.
  /// </summary>
  public static class WaitHelper
  {
    /// <summary>
    ///   Default number of milliseconds to take a nap between polls.
    /// </summary>
    public const int DefaultPollInterval = 100;

    /// <summary>
    /// Wait until a given condition is met with a given timespan.
    /// </summary>
    /// <param name="condition">
    /// Condition to check.
    /// </param>
    /// <param name="timespan">
    /// Timespan to wait
    /// </param>
    /// <param name="onConditionMet">
    /// Callback on condition met in given timespan.
    /// </param>
    /// <param name="onCatch">
    /// Callback on timespan elapsed.
    /// </param>
    /// <param name="onIteration">
    /// Callback for each iteration.
    /// </param>
    /// <param name="pollInterval">
    /// Time to wait each heartbeat.
    /// </param>
    public static void WaitUntil(Func<bool> condition, TimeSpan timespan,
      Action onConditionMet = null,
      Action onCatch = null,
      Action onIteration = null,
      TimeSpan pollInterval = default(TimeSpan))
    {
      DateTime start = DateTime.Now;

      if (onConditionMet == null)
        onConditionMet = () => { };
      if (onCatch == null)
        onCatch = () => { };
      if (onIteration == null)
        onIteration = () => { };
      if (pollInterval == default(TimeSpan))
        pollInterval = TimeSpan.FromMilliseconds(DefaultPollInterval);

      // The condition is checked before the deadline. The last sleep can overrun the timespan by
      // up to one poll interval.
      while (!condition() && (DateTime.Now) - (start) < timespan)
      {
        onIteration();
        Thread.Sleep(pollInterval);
      }

      // The condition is evaluated one more time, so a condition that becomes true just after the
      // deadline still counts as met.
      if (condition())
      {
        onConditionMet();
        return;
      }

      onCatch();
    }

    /// <summary>
    ///   Waits the specified timespan.
    /// </summary>
    /// <param name="timespan">
    ///   Timespan to wait.
    /// </param>
    public static void Pause(TimeSpan timespan)
    {
      Thread.Sleep(timespan);
    }
  }
}
