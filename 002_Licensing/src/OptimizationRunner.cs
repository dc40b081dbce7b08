/*
 * Runs one filter optimization for a sound source item inside a modal window and writes the
 * outcome back into the item's session. The constructor picks the view, the optimization factory
 * and the window settings from the item's transport mode, starts the optimization and binds it to
 * the view. Start shows the window, then restores the session's mode and version and raises
 * Finished only if they differ from before. ImportResults, called through the binder, can change
 * the restored values to a newly imported set.
 */
using System;
using s4gco;
using BRASATRA.Focus;
using BRASATRA.ObjectModel;
using BRASATRA.Plugin;
using s4fgi;
using S4.SignalNetwork.Objects.Interfaces;

namespace Licensing
{
	internal partial class OptimizationRunner : ILifecycle
	{
		private readonly ResultSetObject results;
		private readonly s4siso.IOptimizationRun optimization;
		private readonly s4fgi.IOptimizerView optimizerModel;
		private readonly OptimizerSettings settings;
		private readonly ISoundSourceItem item;
		private readonly ReceiverSelector receiverSelector;
		private SoundSourceNetwork.FilterMode resultMode;
		private ulong resultSet;
		private System.Action finished;
		private readonly IModalHostControllerFactory windowService;
		private readonly ModalHostSettings windowInfo;
		private IModalHostController optimizerWindow;

		public OptimizationRunner (
			IDocumentState document,
			ISoundSourceItem sourceItem,
			IModalHostControllerFactory service,
			IFirOptimizerViewFactory firModelFactory,
			IDrarovoOptimizerViewFactory drarovoModelFactory,
			IObjectBoxFactory objectBoxFactory,
			s4siso.IOptimizationFactory firOptimizationFactory,
			s4siso.IOptimizationFactory drarovoOptimizationFactory,
			ICacheEntryProvider cacheProvider,
			IMeasureProvider2 measureProvider,
			ISpanSource spanSource,
			s4siso.ILevelCalculator levelCalculator,
			IAcceptRule acceptRule) {
			results = new ResultSetObject ();

			item = sourceItem;
			windowService = service;

			// Playing selects the FIR view and Paused the drarovo view; any other mode throws, so
			// the later branches on Mode only see these two.
			if (item.Mode == TransportState.Playing) {
				optimizerModel = firModelFactory.CreateView ();

			} else if (item.Mode == TransportState.Paused) {
				optimizerModel = drarovoModelFactory.CreateView ();
			} else {
				throw new System.Exception ("Cannot start optimization without license");
			}

			optimizerModel.OptimizationName = GetNextOptimizationName ();

			s4siso.IOptimizationFactory optimizationFactory;
			IObjectBox objectBox = objectBoxFactory.Create (item.Session);
			optimizerModel.SetGraphView (objectBox.GetGraphData ());

			ICacheEntry cacheEntry = cacheProvider.GetEntry ();

			settings = cacheEntry.Timestamp;

			// This must run before the window settings below are built, because the FIR window
			// title depends on the Dimension it writes.
			ApplyDimension (sourceItem, acceptRule);

			if (item.Mode == TransportState.Paused) {
				optimizationFactory = drarovoOptimizationFactory;
				windowInfo = new s4gco.ModalHostSettings (
					BRASATRA.Focus.Strings.DrarovoOptimizerTitle,
					optimizerModel,
					"DrarovoOptimizerWindow",
					false);
			} else {
				optimizationFactory = firOptimizationFactory;
				windowInfo = new ModalHostSettings (
					settings.Parameters.Dimension == s4siso.OptimizationDimension.shlw ?
					BRASATRA.Focus.Strings.FirOptimizerTitle :
					BRASATRA.Focus.Strings.FirOptimizerTitle3D,
					optimizerModel,
					"FIRmakerWindow",
					false);
			}

			receiverSelector = new ReceiverSelector (document.ReceiverManager, settings);
			optimization = optimizationFactory.Start (
				settings.Parameters,
				cacheEntry.Value,
				receiverSelector,
				measureProvider.Measure (item, spanSource.GetSpan ()),
				cacheEntry.Metadata, levelCalculator,
				results,
				settings.ActiveIndex);

			// The binder calls ImportResults through the filter set handler, and its Completed
			// event closes the window; CloseWindow uses optimizerWindow, which is assigned only in
			// Start.
			IirOptimizationViewBinder binder = new IirOptimizationViewBinder (optimizerModel, optimization, new DelegateFilterSetHandler (ImportResults));

			binder.Completed += CloseWindow;
		}

		public event Action Finished {
			add {
				Action current = finished;
				Action previous;
				// Lock-free add: if another thread changed finished between the read and
				// CompareExchange, the exchange returns the newer value and the loop combines
				// again from it.
				do {
					previous = current;
					Action combined = (Action) Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange (ref finished, combined, previous);
				} while (current != previous);
			}
			remove {
				Action current = finished;
				Action previous;
				do {
					previous = current;
					Action combined = (Action) Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange (ref finished, combined, previous);
				} while (current != previous);
			}
		}

		public void Stop () {
			receiverSelector.DetachFromSource ();
			optimization.Stop ();
		}

		public void Start () {
			// The mode and version before activation are the baseline for deciding whether
			// Finished fires.
			SoundSourceNetwork.FilterMode oldMode = item.Session.Mode;
			ulong oldSet = item.Session.Version;

			item.Activate ();
			// The mode and version after activation are the defaults restored after the window;
			// ImportResults overwrites them when a result is imported. The session stays Inactive
			// while the window is shown.
			resultMode = item.Session.Mode;
			resultSet = item.Session.Version;
			item.Session.Mode = SoundSourceNetwork.FilterMode.Inactive;

			optimizerWindow = item.Mode == TransportState.Playing ?
				windowService.CreateToolWindow (windowInfo) :
				windowService.CreateWindow (windowInfo);

			optimizerWindow.Closed += CloseWindow;
			optimizerWindow.ShowDialog ();

			item.Deactivate ();
			item.Session.SetMode (resultSet, resultMode);

			if (oldMode != resultMode || oldSet != resultSet) {
				finished?.Invoke ();
			}
		}

		private void ApplyDimension (ISoundSourceItem sourceItem, IAcceptRule acceptRule) {
			bool accepted = acceptRule.Accept (sourceItem);
			settings.Parameters.Dimension = accepted ? OptimizationDimension.shlx : OptimizationDimension.shlw;
		}

		private void CloseWindow () {
			optimizerWindow.Close ();
		}

		/// <summary>
		/// Copies each optimized filter's transfer function under the same object id and imports
		/// the set under the view's optimization name, with a new OptimizerSettings built from
		/// settings. It keeps the returned set id and ActiveFilterSet for Start to apply.
		/// </summary>
		private void ImportResults () {
			System.Collections.Generic.Dictionary<EventRunner.ObjectId, IOptimizedFilter> beamResults = results.Results;
			System.Collections.Generic.Dictionary<
				EventRunner.ObjectId,
				s4si.TransferFunction> beams =
				new System.Collections.Generic.Dictionary<EventRunner.ObjectId, s4si.TransferFunction> ();

			foreach (var entry in beamResults) {
				beams [entry.Key] = entry.Value.Filter;
			}

			OptimizerSettings importSettings = new OptimizerSettings (settings);
			resultSet = item.Session.Import (optimizerModel.OptimizationName, beams, importSettings);
			resultMode = SoundSourceNetwork.FilterMode.ActiveFilterSet;
		}

		/// <summary>
		/// Names matching the pattern are parsed after the 12-character prefix "Optimization", and
		/// names that don't parse are skipped. With Optimization3 and Optimization7 present the
		/// result is Optimization8; with no match it is Optimization1.
		/// </summary>
		private string GetNextOptimizationName () {
			var pattern = new System.Text.RegularExpressions.Regex (
				"Optimization[1234567890]{1,6}");
			int highest = 0;
			foreach (var setName in item.Session.Names) {
				string text = setName.Item2;
				if (pattern.IsMatch (text) == false) {
					continue;
				}

				int number;
				if (int.TryParse (text.Substring (12), out number) == false) {
					continue;
				}

				highest = System.Math.Max (number, highest);
			}

			return "Optimization" + (highest + 1);
		}
	}
}
