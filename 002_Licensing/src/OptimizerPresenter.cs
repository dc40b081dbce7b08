/*
 * Presents the filter sets of an optimizer item's session in a view and turns view requests into
 * session changes. Either constructor reaches Initialize, which subscribes to the view's events
 * and assigns Optimizer. Assigning Optimizer sets Project, which follows the session's Changed
 * notifications to keep the view's set list, active set and selection mode current. View requests
 * remove, select or activate sets, export filters, or run a new optimization through a lifecycle
 * from the factory. Each of these that changes the session raises Changed.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel;
using BRASATRA.Plugin;
using s4gco;
using s4fgi;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
	internal class OptimizerPresenter : ISession3, IDisposable
	{
		/// <summary>
		/// Builds the two-way mapping between the session's filter modes and the view's selection
		/// modes; only these three filter modes have a counterpart.
		/// </summary>
		static OptimizerPresenter ()
		{
			Validation.BiDictionary<SoundSourceNetwork.FilterMode, FilterSetSelectionMode> map = new Validation.BiDictionary<SoundSourceNetwork.FilterMode, FilterSetSelectionMode> ();
			map.Add (SoundSourceNetwork.FilterMode.Bypass, FilterSetSelectionMode.reep);
			map.Add (SoundSourceNetwork.FilterMode.Inactive, FilterSetSelectionMode.repi);
			map.Add (SoundSourceNetwork.FilterMode.ActiveFilterSet, FilterSetSelectionMode.repk);
			modeMap = map;
		}

		private static readonly Validation.BiDictionary<SoundSourceNetwork.FilterMode, FilterSetSelectionMode> modeMap;

		public OptimizerPresenter (
			ISoundSourceItem optimizerItem,
			IDocumentState documentState,
			IFilterSetsViewFactory viewFactory,
			ILifecycleFactory sessionFactory,
			IItemSink sink,
			IPermissionCheck check
		) {
			Initialize (
				optimizerItem,
				documentState,
				sessionFactory,
				viewFactory.CreateView (),
				sink,
				check
			);
		}

		/// <summary>
		/// Same as the other constructor, except that the filter sets view is an adapter around the
		/// export optimizer instead of one made by a factory.
		/// </summary>
		public OptimizerPresenter (
			ISoundSourceItem optimizerItem,
			IDocumentState documentState,
			IOptimizerWithFilterExport exportOptimizer,
			ILifecycleFactory sessionFactory,
			IItemSink sink,
			IPermissionCheck check
		) {
			Initialize (
				optimizerItem,
				documentState,
				sessionFactory,
				new OptimizerFilterSetAdapter (exportOptimizer),
				sink,
				check
			);
		}

		private s4fgi.IFilterSetsView view;
		private ISoundSourceItem optimizer;
		private ISoundProject project;
		private IDocumentState document;
		private ILifecycleFactory lifecycleFactory;
		private IItemSink itemSink;
		private IPermissionCheck permissionCheck;

		/// <summary>
		/// Moves the Changed subscription from the old project to the new one and pushes its set
		/// names, active set and mode into the view. Assigning the current project again returns
		/// early, so the handler is never subscribed twice.
		/// </summary>
		private ISoundProject Project {
			set {
				if (project == value) {
					return;
				}

				if (project != null) {
					project.Changed -= OnProjectChanged;
				}

				project = value;

				if (project != null) {
					project.Changed += OnProjectChanged;
					view.FilterSets = new List<Tuple<ulong, string>> (project.Names);
					view.SelectedSet = project.Version;
					UpdateSelectionMode ();
				}
			}
		}

		public void Dispose () {
			if (project != null) {
				project.Changed -= OnProjectChanged;
			}
		}

		public SoundScene Device {
			set {
				document = value;
			}
		}

		public ISoundSourceItem Optimizer {
			set {
				if (optimizer != value) {
					optimizer = value;

					if (optimizer != null) {
						// Filter export is enabled for a Paused item or when the permission check
						// allows reading it; it is disabled when there is no optimizer.
						if (optimizer.Mode == TransportState.Paused || permissionCheck.CanRead (optimizer)) {
							view.FilterExportEnabled = true;
						} else {
							view.FilterExportEnabled = false;
						}

						Project = optimizer.Session;

					} else {
						Project = null;
						view.FilterExportEnabled = false;
					}

				} else {
					// Assigning the same optimizer again still re-reads its Session, so a replaced
					// session is picked up.
					if (optimizer != null) {
						Project = optimizer.Session;
					} else {
						Project = null;
					}
				}
			}
		}

		private Action changed;
		public event Action Changed {
			add {
				Action current = changed;
				Action previous;
				do {
					previous = current;
					Action combined = (Action) Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange (ref changed, combined, previous);
				} while (current != previous);
			}
			remove {
				Action current = changed;
				Action previous;
				do {
					previous = current;
					Action combined = (Action) Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange (ref changed, combined, previous);
				} while (current != previous);
			}
		}

		public object Lock () {
			return view.GetUserInterface ();
		}

		private void Initialize (
			ISoundSourceItem optimizerItem,
			IDocumentState documentState,
			ILifecycleFactory sessionFactory,
			s4fgi.IFilterSetsView filterView,
			IItemSink sink,
			IPermissionCheck check
		) {
			// These fields must be set and the view events subscribed before Optimizer is
			// assigned, because its setter reads permissionCheck and writes to view.
			document = documentState;
			permissionCheck = check;
			lifecycleFactory = sessionFactory;
			view = filterView;
			itemSink = sink;

			SubscribeView ();
			Optimizer = optimizerItem;
		}

		private void SubscribeView () {
			view.NewOptimizationRequested += OnNewOptimizationRequested;
			view.FilterSetRemoveRequested += OnFilterSetRemoveRequested;
			view.FilterSetTransmitted += OnFilterSetTransmitted;
			view.ExportCurrentFiltersRequested += OnExportCurrentFiltersRequested;
			view.SelectionModeChanged += OnSelectionModeChanged;
			view.FilterSetExportRequested += OnFilterSetExportRequested;
		}

		private void OnFilterSetExportRequested (string setName) {
			itemSink.TransmitFir (optimizer);
		}

		private void UpdateSelectionMode () {
			// Filter modes outside the map leave the view's selection mode as it is.
			if (!modeMap.ContainsKey (project.Mode)) {
				return;
			}

			view.SelectionMode = modeMap.GetValue (project.Mode);
		}

		private void OnProjectChanged (SoundSourceNetwork.ChangeKind kind) {
			if (kind.HasFlag (SoundSourceNetwork.ChangeKind.FilterSetsChanged)) {
				view.FilterSets = new List<Tuple<ulong, string>> (project.Names);
			}

			if (kind.HasFlag (SoundSourceNetwork.ChangeKind.ActiveSelectionChanged)) {
				view.SelectedSet = project.Version;
			}

			if (kind.HasFlag (SoundSourceNetwork.ChangeKind.ModeChanged)) {
				UpdateSelectionMode ();
			}
		}

		private void OnNewOptimizationRequested () {
			if (document == null || optimizer == null) {
				return;
			}

			// Fewer than 241 bands only produces a warning; the optimization still starts.
			if (document.ContextA.BandCount < 241) {
				s4gi.MessageBoxDialogBase dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
				dialog.Icon = s4gi.MessageIconKind.Warning;
				dialog.Text = BRASATRA.Focus.Strings.TextOptimizerLowInternalResolutionWarning;
				dialog.Buttons = s4gi.MessageButtonsKind.Ok;
				dialog.Show();
			}

			// OnOptimizationFinished, which raises Changed, is attached only around Start; Stop
			// runs afterwards to end the optimization.
			ILifecycle lifecycle = lifecycleFactory.CreateSession (optimizer);
			lifecycle.Finished += OnOptimizationFinished;
			lifecycle.Start ();
			lifecycle.Finished -= OnOptimizationFinished;
			lifecycle.Stop ();
		}

		private void OnOptimizationFinished () {
			EventRunner.EventRaiser.Raise (changed);
		}

		private void OnFilterSetRemoveRequested (ulong setId) {
			optimizer.Session.Remove (setId);
			EventRunner.EventRaiser.Raise (changed);
		}

		private void OnSelectionModeChanged (FilterSetSelectionMode selectionMode) {
			SoundSourceNetwork.FilterMode mode = modeMap.GetKey (selectionMode);
			// Choosing the mode the project already has raises no Changed event.
			if (project.Mode == mode) {
				return;
			}

			project.Mode = mode;
			EventRunner.EventRaiser.Raise (changed);
		}

		private void OnFilterSetTransmitted (ulong setId) {
			// Transmitting the set that is already active is ignored, so Changed fires only on an
			// actual switch.
			if (optimizer.Session.Version == setId) {
				return;
			}

			optimizer.Session.Version = setId;
			EventRunner.EventRaiser.Raise (changed);
		}

		private void OnExportCurrentFiltersRequested () {
			FileExportController exporter = new FileExportController (optimizer, permissionCheck);
			exporter.Export ();
		}
	}
}
