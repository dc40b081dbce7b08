/*
 * Holds a strictly positive width-per-height scale that starts at 1.0. WidthChanged is raised only
 * when a new value differs from the stored one by more than 1E-05. Zero or a negative value throws
 * ArgumentException and leaves the scale unchanged.
 */
using System;

namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class WidthPerHeightScale : IScaleNotifier
	{
		public event System.Action WidthChanged
		{
			add
			{
				System.Action action = this.widthChanged;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.widthChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				System.Action action = this.widthChanged;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.widthChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public double Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				bool notPositive = value <= 0.0;
				if (notPositive)
				{
					throw new ArgumentException("WidthPerHeight must be strictly positive.");
				}
				// Example: from 1.0, setting 1.000005 differs by 5E-06, so it is ignored with no
				// event, while setting 1.5 is stored and raises WidthChanged. Each comparison is
				// against the stored value, so a run of tiny steps never takes effect.
				bool differs = Math.Abs(this.scale - value) > 1E-05;
				if (differs)
				{
					this.scale = value;
					this.OnWidthChanged();
				}
			}
		}

		private void OnWidthChanged()
		{
			// Copying to a local first means a handler removed on another thread after the null
			// check cannot make the call hit null.
			System.Action action = this.widthChanged;
			if (action != null)
			{
				action();
			}
		}

		private System.Action widthChanged;

		private double scale = 1.0;
	}
}
