/*
 * Builds the warnings and errors shown for one sound source and keeps them current.
 * SoundSourceDiagnostics gathers height-limit errors and a filter warning into an array snapshot
 * and subscribes to the events that can change them. On each event it recomputes the list and
 * raises Changed only when the list differs. The exported factory injects the shared services,
 * builds one diagnostics object per sound source and returns it wrapped by the message builder's
 * sorted view. Dispose releases the filter monitor and detaches the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Core;
using BRASATRA.Focus.DerivedModel;
using FocusStrings = BRASATRA.Focus.Strings;

namespace Licensing
{
	internal class SoundSourceDiagnostics : IDisposableSource, System.IDisposable
	{
		private readonly IVoiceStatus heightLimit;
		private readonly IDeviceSource units;
		private readonly IReadyState expertMode;
		private readonly IPanelModel strip; //The link to our strip
		private readonly IHandle filterMonitor;
		private System.Action changed; //Informs users about relevant changes to our quality results
		private IEnumerable<ValidationIssue> items;

		public SoundSourceDiagnostics(IProvider soundSource, IReadyState expertModeSettings, IHandleFactoryD filterActiveFactory, IEvaluator heightLimitFactory, IDeviceSource unitSystem)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed((object)soundSource, "soundSource");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)expertModeSettings, "expertModeSettings");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)filterActiveFactory, "filterActiveFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)heightLimitFactory, "heightLimitFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)unitSystem, "unitSystem");

			// The filter monitor, height limit and units must be set before CollectIssues runs,
			// because it reads all three.
			filterMonitor = filterActiveFactory.CreateForSource(soundSource);
			expertMode = expertModeSettings;
			strip = soundSource;
			units = unitSystem;
			
			heightLimit = heightLimitFactory.Compute(soundSource);

			Items = new ValidationIssue[0]; // Make sure we're not returning null (empty collection instead)
			Items = CollectIssues();

			// Subscription comes last, so events start recomputing only once every field and the
			// first result are in place.
			Subscribe(); //Recalculates on change
		}

		public event System.Action Changed //Notifies its subscribers when our errors and warnings have changed
		{
			add { System.Action combined, current; do { current = changed; combined = (System.Action)System.Delegate.Combine(current, value); } while (System.Threading.Interlocked.CompareExchange(ref changed, combined, current) != current); }
			remove { System.Action combined, current; do { current = changed; combined = (System.Action)System.Delegate.Remove(current, value); } while (System.Threading.Interlocked.CompareExchange(ref changed, combined, current) != current); }
		}

		public IEnumerable<ValidationIssue> Items
		{
			get { return items; }
			private set { items = value; }
		}

		public void Dispose()
		{
			// Each event detached here mirrors one attached in Subscribe; keep both lists in step
			// when adding a source.
			filterMonitor.Dispose();
			filterMonitor.AudibleChanged -= OnRelevantChange;

			expertMode.ExpertModeChanged -= OnRelevantChange; //Check for expertMode changes

			heightLimit.PausedChanged -= OnRelevantChange;
			heightLimit.StoppedChanged -= OnRelevantChange;
			heightLimit.PlayingChanged -= OnRelevantChange;

			units.Host.Changed -= OnRelevantChange;
		}

		private void Subscribe()
		{
			filterMonitor.AudibleChanged += OnRelevantChange;

			expertMode.ExpertModeChanged += OnRelevantChange; //Check for expertMode changes

			heightLimit.PausedChanged += OnRelevantChange;
			heightLimit.StoppedChanged += OnRelevantChange;
			heightLimit.PlayingChanged += OnRelevantChange;

			units.Host.Changed += OnRelevantChange;
		}

		private void OnRelevantChange()
		{
			var newValue = CollectIssues().ToArray(); //Since our iterator is recalculated every time, we need ToArray to be able to compare for changes afterwards

			// SequenceEqual compares issues field by field, so a change in severity, text or id
			// alone raises Changed.
			if (!Items.SequenceEqual(newValue))
			{
				Items = newValue;
				EventRaiser.Raise(changed);
			}
		}

		private IEnumerable<ValidationIssue> CollectIssues()
		{
			// Height-limit errors come before the filter warning; the array makes Items a fixed
			// snapshot, not a query re-run on each read.
			return CollectHeightLimitIssues().Concat(CollectFilterIssues()).ToArray();
		}

		private IEnumerable<ValidationIssue> CollectFilterIssues()
		{
			var errors = new List<ValidationIssue>();

			// The warning appears only outside expert mode, and only while the filter actually
			// changes the signal.
			if (!expertMode.IsExpertMode && filterMonitor.IsAudible)
			{
				errors.Add(new ValidationIssue(Severity.Warning, FocusStrings.LimitsWarningFilterInStandardMode, strip.Key.ToString()));
			}

			return errors;
		}

		private IEnumerable<ValidationIssue> CollectHeightLimitIssues()
		{
			var errors = new List<ValidationIssue>();
			// When not playing, no height limit is checked at all and the list stays empty.
			if (!heightLimit.IsPlaying) // LockHeight not enabled?
			{
				return errors;
			}

			// The two checks are independent, so one source can report upper and lower limit
			// errors together.
			if (heightLimit.IsPaused) //too large
			{
				errors.Add(CreateLimitIssue(FocusStrings.LimitsUpperHeightLimit, heightLimit.Position)); //LimitTooLarge
			}

			if (heightLimit.IsStopped) //too small
			{
				errors.Add(CreateLimitIssue(FocusStrings.LimitsLowerHeightLimit, heightLimit.Duration)); //LimitTooSmall
			}

			return errors;
		}

		/// <summary>
		/// The unit system formats the limit as a length, which is then inserted into the message's
		/// format placeholder; the strip key identifies the source.
		/// </summary>
		private ValidationIssue CreateLimitIssue (string messageFormat, double limit)
		{
			return new ValidationIssue( //Define a severity level and related message for every error found
				Severity.Error,
				string.Format(messageFormat, units.Host.Format("Length", limit)),
				strip.Key.ToString()
			);
		}
	}

	[Export]
	internal class SoundSourceDiagnosticsFactory : IHandleFactoryF
	{
		private readonly IReadyState expertMode; //ExpertModeSettings
		private readonly IHandleFactoryD filterActive; //FilterActiveFactory
		private readonly IEvaluator heightLimits; //HeightLimitFactory
		private readonly IDeviceSource units; //unitSystem
		private readonly IBuilderA messageBuilder;

		public SoundSourceDiagnosticsFactory
		(
			IReadyState expertModeSettings
			, IHandleFactoryD filterActiveFactory
			, IEvaluator heightLimitFactory
			, IDeviceSource unitSystem
			, IBuilderA messageSorter
		)
		{
			messageBuilder = messageSorter;
			expertMode = expertModeSettings;
			filterActive = filterActiveFactory;
			heightLimits = heightLimitFactory;
			units = unitSystem;
		}

		public IDisposableSource Create(IProvider soundSource)
		{
			// Each call builds a new diagnostics object that owns its own filter monitor and
			// subscriptions.
			var diagnostics = new SoundSourceDiagnostics(soundSource, expertMode, filterActive, heightLimits, units);
			return messageBuilder.CreateSortedMessages(diagnostics);
		}
	}
}
