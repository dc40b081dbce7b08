/*
 * Mirrors the height limit state of a sound source as playback-style flags, values and events. The
 * constructor resolves the sound source item from the panel's Tag and the limit from the factory,
 * runs Update once, then listens for changes and reruns Update only on height limit notices.
 * Update maps the limit's lock state to IsPlaying, the upper and lower limits to Position and
 * Duration, and the segments' above-upper or below-lower criteria to IsPaused and IsStopped. Each
 * event is raised only when its value actually changes, and Dispose removes the change
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Licensing
{
	internal class HeightLimitMonitor : Licensing.IVoiceStatus, System.IDisposable
	{
		private readonly Licensing.ISoundSourceItem soundSourceItem;
		private readonly Licensing.IFlags heightLimit;
		private bool isPaused;
		private bool isStopped;
		private bool isPlaying;
		private double position;
		private double duration;
		/// <summary>
		/// Backing delegates for the events below; Started fires when Position changes and Ended
		/// fires when Duration changes.
		/// </summary>
		private System.Action playingChanged, pausedChanged, stoppedChanged, started, ended;
		public HeightLimitMonitor(Licensing.IPanelModel soundSource, Licensing.IFlagProvider heightLimitFactory)
		{
			if (soundSource == null)
			{
				throw new System.ArgumentNullException("soundSource");
			}
			if (heightLimitFactory == null)
			{
				throw new System.ArgumentNullException("heightLimitFactory");
			}
			soundSourceItem = soundSource.Tag as Licensing.ISoundSourceItem;
			heightLimit = heightLimitFactory.Evaluate(soundSource);
			// Runs before any handler can be attached, so the first values are set without
			// notifying anyone outside.
			Update();
			soundSourceItem.Changed3 += OnSoundSourceChanged;
		}
		public bool IsPlaying
		{
			get
			{
				return isPlaying;
			}
			private set
			{
				bool previous = isPlaying;
				isPlaying = value;
				// Only a real change raises the event, so assigning the same flag again during
				// Update is silent.
				if (previous != isPlaying)
				{
					EventRunner.EventRaiser.Raise(playingChanged);
				}
			}
		}
		public double Position
		{
			get
			{
				return position;
			}
			private set
			{
				position = value;
			}
		}
		public double Duration
		{
			get
			{
				return duration;
			}
			private set
			{
				duration = value;
			}
		}
		public bool IsPaused
		{
			get
			{
				return isPaused;
			}
			private set
			{
				bool previous = isPaused;
				isPaused = value;
				if (previous != isPaused)
				{
					EventRunner.EventRaiser.Raise(pausedChanged);
				}
			}
		}
		public bool IsStopped
		{
			get
			{
				return isStopped;
			}
			private set
			{
				bool previous = isStopped;
				isStopped = value;
				if (previous != isStopped)
				{
					EventRunner.EventRaiser.Raise(stoppedChanged);
				}
			}
		}
		/// <summary>
		/// Lock-free subscription: the loop combines the handler with the current list and swaps it
		/// in with CompareExchange, retrying if another thread replaced the list in between, so
		/// concurrent adds and removes are not lost. The other event accessors in this class follow
		/// the same pattern.
		/// </summary>
		public event System.Action PlayingChanged
		{
			add
			{
				System.Action original;
				System.Action current = playingChanged;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref playingChanged, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = playingChanged;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref playingChanged, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action PausedChanged
		{
			add
			{
				System.Action original;
				System.Action current = pausedChanged;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref pausedChanged, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = pausedChanged;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref pausedChanged, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action StoppedChanged
		{
			add
			{
				System.Action original;
				System.Action current = stoppedChanged;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref stoppedChanged, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = stoppedChanged;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref stoppedChanged, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action Started
		{
			add
			{
				System.Action original;
				System.Action current = started;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref started, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = started;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref started, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action Ended
		{
			add
			{
				System.Action original;
				System.Action current = ended;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref ended, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = ended;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref ended, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public void Dispose()
		{
			soundSourceItem.Changed3 -= OnSoundSourceChanged;
		}
		private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
		{
			// Any other kind of change on the sound source leaves the monitored state untouched.
			if (notice.ChangeType != Option.HeightLimitChanged)
			{
				return;
			}
			this.Update();
		}
		private void Update()
		{
			IsPlaying = heightLimit.IsLocked;
			UpdateValue(GetPosition, GetUpperLimit, SetPosition, started);
			UpdateValue(GetDuration, GetLowerLimit, SetDuration, ended);
			IsPaused = soundSourceItem.Segments.Any(segment => segment.Criterium == Slot.AboveUpperLimit);
			IsStopped = soundSourceItem.Segments.Any(segment => segment.Criterium == Slot.BelowLowerLimit);
		}
		/// <summary>
		/// Compares the current and target values with a double.Epsilon tolerance and, if they
		/// differ, stores the target and raises the given event. Example: Position starts at 0 and
		/// the upper limit is not hidden, so the target is positive infinity; 0 minus infinity has
		/// infinite magnitude, the value is set and Started fires. On the next Update, infinity
		/// minus infinity is NaN, the comparison is false and nothing fires, so equal infinities
		/// count as unchanged.
		/// </summary>
		private static void UpdateValue(System.Func<double> getCurrent, System.Func<double> getTarget, System.Action<double> setValue, System.Action changed)
		{
			double target = getTarget();
			if (!(Math.Abs(getCurrent() - target) > double.Epsilon))
			{
				return;
			}
			setValue(target);
			EventRunner.EventRaiser.Raise(changed);
		}
		private double GetUpperLimit()
		{
			// When the limit is not hidden there is no upper bound, which is expressed as positive
			// infinity; otherwise Width is the upper limit.
			if (!heightLimit.IsHidden)
			{
				return double.PositiveInfinity;
			}
			return heightLimit.Width;
		}
		private double GetLowerLimit()
		{
			// Without IsSelected the lower bound is negative infinity; otherwise Height supplies
			// it.
			if (!heightLimit.IsSelected)
			{
				return double.NegativeInfinity;
			}
			return heightLimit.Height;
		}
		/// <summary>
		/// These accessors let UpdateValue read and write Position and Duration through delegates,
		/// so one routine serves both values.
		/// </summary>
		private double GetPosition()
		{
			return Position;
		}
		private void SetPosition(double value)
		{
			Position = value;
		}
		private double GetDuration()
		{
			return Duration;
		}
		private void SetDuration(double value)
		{
			Duration = value;
		}
	}
}
