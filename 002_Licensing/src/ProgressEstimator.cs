/*
 * Shows two progress values from a meter source on a progress bar, each with an estimated time
 * remaining. Clipped starts both timers and shows the bar. Stopped restarts only the right timer.
 * Overloaded hides the bar, while Reset and Started just refresh it. Dispose removes all five
 * subscriptions.
 */
#pragma warning disable 1591

namespace Licensing
{
	internal class ProgressEstimator : IBoxed, System.IDisposable
	{
		private readonly IMeterSource progress;
		private readonly ITimestamped time;
		private readonly s4fgi.IProgressBarView view;
		private System.DateTime rightStart;
		private System.DateTime leftStart;
		/// <summary>
		/// MinValue makes the first refresh pass the half-second throttle.
		/// </summary>
		private System.DateTime lastUpdate = System.DateTime.MinValue;

		public ProgressEstimator(IMeterSource progressSource, s4fgi.IProgressBarView progressView, s4fgi.GuiFramework guiFramework, ITimestamped clock)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(progressSource, "progress");
			Validation.ArgumentGuard.ThrowIfNullNamed(progressView, "view");
			Validation.ArgumentGuard.ThrowIfNullNamed(guiFramework, "guiFramework");
			Validation.ArgumentGuard.ThrowIfNullNamed(clock, "time");
			progress = progressSource;
			view = progressView;
			time = clock;
			progress.Clipped += StartTiming;
			progress.Overloaded += HideView;
			progress.Reset += UpdateView;
			progress.Stopped += RestartRightTiming;
			progress.Started += UpdateView;
			view.HideProgress();
		}

		public void Dispose()
		{
			progress.Clipped -= StartTiming;
			progress.Overloaded -= HideView;
			progress.Reset -= UpdateView;
			progress.Stopped -= RestartRightTiming;
			progress.Started -= UpdateView;
		}

		public object ProgressView
		{
			get
			{
				return view;
			}
				
		}

		private void RestartRightTiming()
		{
			rightStart = time.Now;
			UpdateView();
		}

		private void StartTiming()
		{
			leftStart = time.Now;
			rightStart = time.Now;
			view.ShowProgress();
		}
		
		private void HideView()
		{
			view.HideProgress();
		}

		private void UpdateView()
		{
			// The view is refreshed at most every half second. A peak above 99 bypasses this, so
			// the display near completion is not held back.
			if((time.Now - lastUpdate).TotalSeconds >
			0.5 || progress.PeakRight > 99f || progress.PeakLeft > 99f)
			{
				lastUpdate = time.Now;
				view.UpdateProgress(progress.PeakRight, progress.PeakLeft, EstimateRemaining
				(rightStart, progress.PeakRight), EstimateRemaining(leftStart, progress.PeakLeft));
			}
		}

		/// <summary>
		/// Extrapolates linearly from elapsed time. Example: 30 s elapsed at 25 percent gives 1200
		/// ms per percent, times 75 remaining, which is 90 s.
		/// </summary>
		private System.TimeSpan EstimateRemaining(System.DateTime start,
		float percent)
		{
			// A percentage of about zero would divide by zero below, so zero is returned instead.
			if(System.Math.Abs(percent) < 0.00001)
			{
				return System.TimeSpan.Zero;
			}

			double millisecondsPerPercent = (time.Now - start).TotalMilliseconds / percent;
			return System.TimeSpan.FromMilliseconds((100f - percent) * millisecondsPerPercent);
		}
	}
}
