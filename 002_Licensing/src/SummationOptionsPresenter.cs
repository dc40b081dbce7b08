/*
 * Connects a summation options view to the stored settings through a cache. The constructor shows
 * the current settings in the view. Edits in the view then go only to the cache, and
 * SaveToSettings copies the cached values into the settings. SaveToSettings writes whatever the
 * cache holds, so the cache must carry the intended values before a save.
 */
using System;
using System.Collections.Generic;
namespace Licensing
{
	internal class SummationOptionsPresenter
	{
		private readonly global::Licensing.IRatedSettings controllerCache;
		private readonly global::s4fgi.SummationView summationOptionsView;
		private readonly global::Licensing.IValueSource summationSettings;
		public SummationOptionsPresenter(global::s4fgi.SummationView summationOptionsView, global::Licensing.IValueSource summationSettings, global::Licensing.IRatedSettings controllerCache)
		{
			ValidateArguments(summationOptionsView, summationSettings, controllerCache);
			this.summationOptionsView = summationOptionsView;
			this.summationSettings = summationSettings;
			this.controllerCache = controllerCache;
			// Runs before the handlers are attached, while SetLimitFrequency runs after them. So
			// only the limit frequency can reach the cache, and only if the view raises its change
			// event when set from code.
			this.summationOptionsView.SetComplexSummation(this.summationSettings.SoundPressureSummationComplexEnabled);
			this.summationOptionsView.LimitFrequencyChanged += this.OnSummationValueChanged;
			this.summationOptionsView.ComplexSummationChanged += this.OnSummationEnabledChanged;
			// Offers the ten octave-band centre frequencies in hertz, from 31.5 to 16000, before
			// the stored limit frequency is selected.
			this.summationOptionsView.SetFrequencies(new global::System.Collections.Generic.List<double>(){31.5, 63d, 125d, 250d, 500d, 1000d, 2000d, 4000d, 8000d, 16000d});
			this.summationOptionsView.SetLimitFrequency(this.summationSettings.SoundPressureSummationLimitFrequency);
		}
		private static void ValidateArguments(global::s4fgi.SummationView summationOptionsView, global::Licensing.IValueSource summationSettings, global::Licensing.IRatedSettings controllerCache)
		{
			// Each argument is checked in turn, and the first null one throws
			// ArgumentNullException with its name.
			if (summationOptionsView is null) throw new global::System.ArgumentNullException("summationOptionsView");
			if (summationSettings is null) throw new global::System.ArgumentNullException("summationSettings");
			if (controllerCache is null) throw new global::System.ArgumentNullException("controllerCache");
		}
		private void OnSummationEnabledChanged(bool enabled)
		{
			this.controllerCache.SummationEnabled = enabled;
		}
		private void OnSummationValueChanged(double value)
		{
			this.controllerCache.SummationValue = value;
		}
		public void SaveToSettings()
		{
			// Both values are copied from the cache, including any that were never changed in the
			// view.
			this.summationSettings.SoundPressureSummationLimitFrequency = this.controllerCache.SummationValue;
			this.summationSettings.SoundPressureSummationComplexEnabled = this.controllerCache.SummationEnabled;
		}
		public object GetView()
		{
			return this.summationOptionsView;
		}
	}
}
