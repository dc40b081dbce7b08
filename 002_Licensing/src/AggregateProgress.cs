#if NETFRAMEWORK
namespace Licensing
{
	using System;
	using System.Collections.Generic;

	using System.Linq;
	using System.Threading;
	using S4.Core;

	/// <summary>
	/// A progressbar that automatically updates based on several progresses.
	/// </summary>
	internal class AggregateProgress : IGainController
		, IMeterSource, IDisposable
	{
		private readonly List<ChildProgress> children = new List<ChildProgress>();
		private readonly object syncRoot = new object();

		private readonly Dictionary<IGainHandle, Action> stoppedHandlers = new Dictionary<IGainHandle, Action>();

		private float minimum;
		private bool isShown;
		private float maximum;

		private Action clipped;
		private Action overloaded;
		private Action reset;
		private Action started;

		private Action stopped;

		/// <summary>
		/// Gets the maximum.
		/// </summary>
		public float PeakLeft
		{
			get
			{
				return this.maximum;
			}
			private set
			{
				if(Math.Abs(this.maximum - value) < 0.0001)
				{
					return;
				}

				this.maximum = value;
				EventRaiser.Raise(this.reset);
			}
		}

		/// <summary>
		/// Gets the minimum.
		/// </summary>
		public float PeakRight
		{
			get
			{
				return this.minimum;
			}
			private set
			{
				if(Math.Abs(this.minimum - value) < 0.0001)
				{
					return;
				}

				this.minimum = value;
				EventRaiser.Raise(this.started);
			}
		}

		/// <summary>
		/// Includes the specified progress in bar processing.
		/// </summary>
		/// <param name="progress">
		/// The progress.
		/// </param>
		public void Attach(IGainHandle progress)
		{
			if(this.children.Any(child => child.Source == progress))
			{
				throw new ArgumentException("This progress is already included.");
			}

			ChildProgress childProgress = new ChildProgress(progress);

			childProgress.Started += this.OnChildStarted;
			childProgress.Finished += this.OnChildFinished;
			childProgress.Source.Started += this.UpdateMinimum;
			childProgress.Source.Reset += this.UpdateMaximum;

			Action action = () => this.OnChildStepped(childProgress);
			this.stoppedHandlers[progress] = action;
			childProgress.Source.Stopped += action;

			lock(this.syncRoot)
			{
				this.children.Add(childProgress);
			}
		}

		/// <summary>
		/// Excludes the specified progress from bar processing.
		/// </summary>
		/// <param name="progress">
		/// The progress.
		/// </param>
		public void Detach(IGainHandle progress)
		{
			ChildProgress childProgress = this.children.SingleOrDefault(child => child.Source == progress);

			if(childProgress == null)
			{
				throw new ArgumentException("This progress is not included.");
			}

			childProgress.Source.Reset2();

			lock(this.syncRoot)
			{
				this.children.Remove(childProgress);
			}
			this.Unsubscribe(childProgress);
		}

		/// <summary>
		/// Gets triggered when the bar is shown.
		/// </summary>
		public event Action Clipped
		{
			add
			{
				Action @new = this.clipped;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Combine(@current, value);
					@new = Interlocked.CompareExchange(ref this.clipped, newValue, @current);
				} while(@new != @current);
			}
			remove
			{
				Action @new = this.clipped;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Remove(@current, value);
					@new = Interlocked.CompareExchange(ref this.clipped, newValue, @current);
				} while(@new != @current);
			}
		}

		/// <summary>
		/// Gets triggered when the bar is hidden.
		/// </summary>
		public event Action Overloaded
		{
			add
			{
				Action @new = this.overloaded;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Combine(@current, value);
					@new = Interlocked.CompareExchange(ref this.overloaded, newValue, @current);
				} while(@new != @current);
			}
			remove
			{
				Action @new = this.overloaded;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Remove(@current, value);
					@new = Interlocked.CompareExchange(ref this.overloaded, newValue, @current);
				} while(@new != @current);
			}
		}

		/// <summary>
		/// Gets triggered when the maximum changes.
		/// </summary>
		public event Action Reset
		{
			add
			{
				Action @new = this.reset;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Combine(@current, value);
					@new = Interlocked.CompareExchange(ref this.reset, newValue, @current);
				} while(@new != @current);
			}
			remove
			{
				Action @new = this.reset;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Remove(@current, value);
					@new = Interlocked.CompareExchange(ref this.reset, newValue, @current);
				} while(@new != @current);
			}
		}

		/// <summary>
		/// Gets triggered when the minimum changes.
		/// </summary>
		public event Action Started
		{
			add
			{
				Action @new = this.started;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Combine(@current, value);
					@new = Interlocked.CompareExchange(ref this.started, newValue, @current);
				} while(@new != @current);
			}
			remove
			{
				Action @new = this.started;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Remove(@current, value);
					@new = Interlocked.CompareExchange(ref this.started, newValue, @current);
				} while(@new != @current);
			}
		}

		/// <summary>
		/// Gets triggered when the progress changed.
		/// </summary>
		public event Action Stopped
		{
			add
			{
				Action @new = this.stopped;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Combine(@current, value);
					@new = Interlocked.CompareExchange(ref this.stopped, newValue, @current);
				} while(@new != @current);
			}
			remove
			{
				Action @new = this.stopped;
				Action @current;

				do
				{
					@current = @new;
					Action newValue = (Action)Delegate.Remove(@current, value);
					@new = Interlocked.CompareExchange(ref this.stopped, newValue, @current);
				} while(@new != @current);
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing,
		/// or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			foreach(ChildProgress child in this.children)
			{
				this.Unsubscribe(child);
			}
		}

		private void OnChildStepped(ChildProgress childProgress)
		{
			ChildProgress[] activeChildren = this.GetActiveChildren();

			if(activeChildren.Length == 0)
			{
				return;
			}

			int minCounter = activeChildren.Min(child => child.Counter);

			if(childProgress.Counter == minCounter)
			{
				EventRaiser.Raise(this.stopped);
			}
		}

		private void Unsubscribe(ChildProgress childProgress)
		{
			childProgress.Started -= this.OnChildStarted;
			childProgress.Finished -= this.OnChildFinished;
			childProgress.Source.Started -= this.UpdateMinimum;
			childProgress.Source.Reset -= this.UpdateMaximum;
			childProgress.Source.Stopped -= this.stoppedHandlers[childProgress.Source];

			childProgress.Dispose();
		}

		private void UpdateMinimum()
		{
			ChildProgress[] leadingChildren = this.GetLeadingChildren();

			if(leadingChildren.Length == 0)
			{
				return;
			}

			float value = leadingChildren.Min(child => child.MinProgress);
			this.PeakRight = value;
		}

		private void UpdateMaximum()
		{
			ChildProgress[] leadingChildren = this.GetLeadingChildren();

			if(leadingChildren.Length == 0)
			{
				return;
			}

			float value = leadingChildren.Min(child => child.Progress);
			this.PeakLeft = value;
		}

		private void OnChildFinished()
		{
			if(this.children.Any(child => child.IsActive))
			{
				return;
			}

			this.isShown = false;
			EventRaiser.Raise(this.overloaded);
		}

		private void OnChildStarted()
		{
			if(this.isShown)
			{
				return;
			}

			this.isShown = true;
			EventRaiser.Raise(this.clipped);
		}

		private ChildProgress[] GetLeadingChildren()
		{
			ChildProgress[] activeChildren = this.GetActiveChildren();

			if(activeChildren.Length == 0)
			{
				return activeChildren;
			}

			int minCounter = activeChildren.Min(child => child.Counter);
			return activeChildren.Where(child => child.Counter == minCounter).ToArray();
		}

		private ChildProgress[] GetActiveChildren()
		{
			ChildProgress[] activeChildren;

			lock(this.syncRoot)
			{
				activeChildren = this.children.Where(child => child.IsActive).ToArray();
			}

			return activeChildren;
		}

		private class ChildProgress : IDisposable
		{
			public ChildProgress(IGainHandle source)
			{
				this.Source = source;
				this.ResetState();

				this.Source.Clipped += this.HandleStarted;
				this.Source.Overloaded += this.HandleFinished;
				this.Source.Stopped += this.IncrementCounter;
			}

			public float Progress
			{
				get
				{
					return this.Source.PeakLeft;
				}
			}

			public float MinProgress
			{
				get
				{
					return this.Source.PeakRight;
				}
			}

			public int Counter { get; private set; }

			public bool IsActive { get; private set; }

			public IGainHandle Source { get; private set; }

			public event Action Started;

			public event Action Finished;

			public void Dispose()
			{
				this.Source.Clipped -= this.HandleStarted;
				this.Source.Overloaded -= this.HandleFinished;
				this.Source.Stopped -= this.IncrementCounter;
			}

			private void IncrementCounter()
			{
				this.Counter++;
			}

			private void HandleFinished()
			{
				this.ResetState();
				EventRaiser.Raise(this.Finished);
			}

			private void ResetState()
			{
				this.IsActive = false;
				this.Counter = -1;
			}

			private void HandleStarted()
			{
				this.IsActive = true;
				EventRaiser.Raise(this.Started);
			}
		}
	}
}
#endif
