#if NETFRAMEWORK
namespace Licensing
{
	/// <summary>
	/// A panel based values.
	/// </summary>
	/// <seealso cref="IGainHandle" />
	internal class NullProgress : IGainHandle, IMeterSource
    {
		private System.Action clipped;
		private System.Action overloaded;
		private System.Action reset;
		private System.Action started;
		private System.Action stopped;
		private System.Action cancelled;

		/// <summary>
		/// Gets the maximum.
		/// </summary>
		public float PeakLeft
        {
            get
            {
	            return 0f;
            }
        }

		/// <summary>
		/// Gets the minimum.
		/// </summary>
		public float PeakRight
        {
            get
            {
	            return 0f;
            }
        }

		/// <summary>
		/// Pauses the progress.
		/// </summary>
		public void Increase()
        {
        }

		/// <summary>
		/// Continues the progress.
		/// </summary>
		public void Decrease()
        {
        }
        
		/// <summary>
		/// Starts the progress.
		/// </summary>
		public void Step()
        {
        }

		/// <summary>
		/// Stops the progress.
		/// </summary>
		public void Reset2()
        {
        }
        
		/// <summary>
		/// Sets the start of the progress to the specified value.
		/// </summary>
		/// <param name="value">The specified value.</param>
		public void SetLevel(float value)
        {
        }

		/// <summary>
		/// Sets the end of the progress to the specified value.
		/// </summary>
		/// <param name="value">The specified value.</param>
		public void SetPan(float value)
        {
        }

		/// <summary>
		/// Gets triggered when the progress is paused.
		/// </summary>
		public event System.Action Clipped
		{
			add
			{
				System.Action current = this.clipped;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.clipped, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.clipped;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.clipped, updated, previous);
				}
                while(current != previous);
			}
		}

		/// <summary>
		/// Gets triggered when the progress is continued.
		/// </summary>
		public event System.Action Overloaded
		{
			add
			{
				System.Action current = this.overloaded;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.overloaded, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.overloaded;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.overloaded, updated, previous);
				}
                while(current != previous);
			}
		}

		/// <summary>
		/// Gets triggered when the progress is started.
		/// </summary>
		public event System.Action Reset
		{
			add
			{
				System.Action current = this.reset;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.reset, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.reset;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.reset, updated, previous);
				}
                while(current != previous);
			}
		}

		/// <summary>
		/// Gets triggered when the progress is stopped.
		/// </summary>
		public event System.Action Started
		{
			add
			{
				System.Action current = this.started;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.started, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.started;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.started, updated, previous);
				}
                while(current != previous);
			}
		}

		/// <summary>
		/// Gets triggered when the progress state is changed.
		/// </summary>
		public event System.Action Stopped
		{
			add
			{
				System.Action current = this.stopped;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.stopped, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.stopped;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.stopped, updated, previous);
				}
                while(current != previous);
			}
		}

		/// <summary>
		/// Gets triggered when the task progress is shown in a progressbar.
		/// </summary>
		public event System.Action Cancelled
		{
			add
			{
				System.Action current = this.cancelled;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.cancelled, updated, previous);
				}
                while(current != previous);
			}
			remove
			{
				System.Action current = this.cancelled;
				System.Action previous;

				do
				{
					previous = current;
					System.Action updated = (System.Action)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.cancelled, updated, previous);
				}
                while(current != previous);
			}
		}
	}
}
#endif
