/*
 * Holds a running flag and two meter peaks, and turns calls on its gain interface into events.
 * Levels arrive as fractions and are stored multiplied by 100, while Increase and Decrease each
 * zero one peak and Reset2 clears the running flag. Each method raises one event after updating
 * state, except Increase, which first raises Overloaded through Reset2 when already running.
 */
using System;


namespace Licensing
{
	internal class ProgressReporter2 : Licensing.IGainHandle, Licensing.IMeterSource
	{
		/// <summary>
		/// True between Increase and the next Reset2; a second Increase while it is true resets
		/// first, so a repeated Increase raises Overloaded before Clipped.
		/// </summary>
		private bool isRunning;
		private float peakLeft;
		private float peakRight;
		private System.Action started, reset, clipped, overloaded, stopped;
		public float PeakLeft
		{
			get
			{
				return peakLeft;
			}
			private set
			{
				peakLeft = value;
			}
		}
		public float PeakRight
		{
			get
			{
				return peakRight;
			}
			private set
			{
				peakRight = value;
			}
		}
		/// <summary>
		/// Events use a lock-free add and remove: the current delegate list is combined or reduced
		/// and written back with CompareExchange, and the loop repeats if another thread changed
		/// the field between read and write.
		/// </summary>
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
		public event System.Action Reset
		{
			add
			{
				System.Action original;
				System.Action current = reset;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref reset, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = reset;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref reset, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action Clipped
		{
			add
			{
				System.Action original;
				System.Action current = clipped;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref clipped, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = clipped;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref clipped, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action Overloaded
		{
			add
			{
				System.Action original;
				System.Action current = overloaded;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref overloaded, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = overloaded;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref overloaded, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action Stopped
		{
			add
			{
				System.Action original;
				System.Action current = stopped;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref stopped, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = stopped;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref stopped, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		/// <summary>
		/// Order matters: Reset2 must run before isRunning is set, or the running check would be
		/// lost. Example: two Increase calls in a row raise Clipped, then Overloaded and Clipped
		/// again, and leave PeakLeft at 0.
		/// </summary>
		public void Increase()
		{
			if (isRunning)
			{
				Reset2();
			}
			isRunning = true;
			PeakLeft = 0f;
			EventRunner.EventRaiser.Raise(clipped);
		}
		public void Decrease()
		{
			// Raises Stopped after zeroing the right peak; isRunning is not touched.
			PeakRight = 0f;
			EventRunner.EventRaiser.Raise(stopped);
		}
		public void Reset2()
		{
			isRunning = false;
			EventRunner.EventRaiser.Raise(overloaded);
		}
		public void SetPan(float level)
		{
			// Scales the fraction to a percentage, e.g. 0.25 becomes 25; values outside 0 to 1 are
			// not clamped, so 1.5 gives 150. Raises Started.
			PeakRight = level * 100f;
			EventRunner.EventRaiser.Raise(started);
		}
		public void SetLevel(float level)
		{
			// Same scaling as SetPan but for the left peak, raising Reset; for example 0.5 stores
			// 50.
			PeakLeft = level * 100f;
			EventRunner.EventRaiser.Raise(reset);
		}
	}
}
