/*
 * Blocks the calling thread while it polls a condition, until the condition holds or the timeout
 * passes. It then runs either the success callback or the failure callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;


namespace Geometry
{
	[SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeEvident")]
	public static class WaitHelper
	{
		public const int PollIntervalMilliseconds = 100;

		public static void WaitUntil(Func<bool> condition, TimeSpan timeout, Action onSuccess = null, Action onFailure = null, Action whileWaiting = null, TimeSpan pollInterval = default(TimeSpan))
		{
			var start = DateTime.Now;

			if (onSuccess == null) onSuccess = () => { };
			if (onFailure == null) onFailure = () => { };
			if (whileWaiting == null) whileWaiting = () => { };

			// A zero interval, which is the parameter's default, becomes 100 ms.
			if (pollInterval == default(TimeSpan))
			{
				pollInterval = TimeSpan.FromMilliseconds(100);
			}

			while (!condition() && (DateTime.Now - start) < timeout)
			{
				whileWaiting();
				System.Threading.Thread.Sleep(pollInterval);
			}

			// Checked again after the loop, so a condition that becomes true at the deadline still
			// counts as success.
			if (condition())
			{
				onSuccess();
				return;
			}

			onFailure();
		}

		public static void Sleep(TimeSpan duration) => Thread.Sleep(duration);
	}
}
