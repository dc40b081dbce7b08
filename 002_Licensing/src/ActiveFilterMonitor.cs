/*
 * Tracks whether one equalizer filter currently changes the signal and reports each change of that
 * state. The constructor subscribes to the filter's property changes and takes the initial state.
 * A change to a watched property re-evaluates the state, and listeners are told only when it
 * actually flips. Dispose must be called to detach from the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Equalizer.Model;

namespace Licensing
{
	internal class ActiveFilterMonitor : IHandle, IDisposable
	{
		private readonly IEqFilter settingsAccessor;
		private bool isAudible;
		private Action audibleChanged;

		/// <summary>
		/// Names of the filter properties whose change can alter the audible state; changes to any
		/// other property are ignored.
		/// </summary>
		private readonly string[] watchedProperties = new[]
		{
			"HasGain",
			"Gain",
			"Bypass",
			"HasSlope",
			"SlopeList",
			"SelectedSlopeIndex",
		};

		public ActiveFilterMonitor(IEqFilter parentAccessor)
		{
			settingsAccessor = parentAccessor;
			settingsAccessor.PropertyChanged += OnPropertyChanged;
			isAudible = EvaluateIsAudible();
		}

		public event Action AudibleChanged
		{
			// Lock-free add: the combine is retried until no other thread has swapped the delegate
			// in between.
			add { Action combined; Action current; do { current = audibleChanged; combined = (Action)Delegate.Combine(current, value); } while (System.Threading.Interlocked.CompareExchange(ref audibleChanged, combined, current) != current); }
			remove { Action combined; Action current; do { current = audibleChanged; combined = (Action)Delegate.Remove(current, value); } while (System.Threading.Interlocked.CompareExchange(ref audibleChanged, combined, current) != current); }
		}

		public bool IsAudible => isAudible;

		public void Dispose()
		{
			settingsAccessor.PropertyChanged -= OnPropertyChanged;
		}

		private bool EvaluateIsAudible()
		{
			return IsPlaySignalContributionVisible(settingsAccessor);
		}

		private bool IsPlaySignalContributionVisible(IEqFilter accessor)
		{
			if (accessor.Bypass)
			{
				return false;
			}

			// Example: not bypassed, HasGain with Gain -3 gives Abs 3 > 0, so the filter is
			// audible; Bypass true overrides both checks.
			return HasImpactingGain(accessor) || HasImpactingSlope(accessor);
		}

		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (watchedProperties.Contains(e.PropertyName))
			{
				Update();
			}
		}

		private void Update()
		{
			var newValue = EvaluateIsAudible();
			if (isAudible != newValue)
			{
				isAudible = newValue;
				EventRaiser.Raise(audibleChanged);
			}
		}

		private static bool HasImpactingSlope(IEqFilter accessor)
		{
			var channel = accessor;
			return channel.HasSlope && Math.Abs(channel.SlopeList.ElementAt(channel.SlopeIndex)) > 0;
		}

		private static bool HasImpactingGain(IEqFilter accessor)
		{
			var channel = accessor;
			return channel.HasGain && Math.Abs(channel.Gain) > 0;
		}
	}
}
