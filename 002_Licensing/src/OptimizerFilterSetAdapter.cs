using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.SoundSources.DllInterfaceTypes;
using s4fgi;

namespace Licensing
{
	/// <summary>
	/// Shows a sound source module's own optimizer as the filter-set view: the module's requests become the
	/// view's events, and what the presenter sets is handed to the module. The module has no selection mode of
	/// its own, so the mode is only kept here and never changed from the module's side.
	/// </summary>
	internal class OptimizerFilterSetAdapter : IFilterSetsView
	{
		private readonly IOptimizerWithFilterExport optimizer;
		private IList<Tuple<ulong, string>> filterSets = new List<Tuple<ulong, string>> ();

		public OptimizerFilterSetAdapter (IOptimizerWithFilterExport optimizer) {
			this.optimizer = optimizer;
			optimizer.NewOptimization += () => NewOptimizationRequested?.Invoke ();
			optimizer.RemoveFilterSet += id => FilterSetRemoveRequested?.Invoke (id);
			optimizer.FilterSetSelected += id => FilterSetTransmitted?.Invoke (id);
			optimizer.ExportCurrentFilters += () => ExportCurrentFiltersRequested?.Invoke ();
			optimizer.TransmitCurrentFilters += () => FilterSetExportRequested?.Invoke (SelectedSetName ());
		}

		public event Action NewOptimizationRequested;

		public event Action<ulong> FilterSetRemoveRequested;

		public event Action<ulong> FilterSetTransmitted;

		public event Action ExportCurrentFiltersRequested;

		public event Action<FilterSetSelectionMode> SelectionModeChanged;

		public event Action<string> FilterSetExportRequested;

		/// <summary>
		/// The module's optimizer is its own user interface.
		/// </summary>
		public object GetUserInterface () {
			return optimizer;
		}

		public IList<Tuple<ulong, string>> FilterSets {
			get { return filterSets; }
			set {
				filterSets = value;
				optimizer.FilterSets = value;
			}
		}

		public ulong SelectedSet {
			get { return optimizer.SelectedSet; }
			set { optimizer.SelectedSet = value; }
		}

		public bool FilterExportEnabled {
			get { return optimizer.EnableFilterExport; }
			set { optimizer.EnableFilterExport = value; }
		}

		public FilterSetSelectionMode SelectionMode { get; set; }

		private string SelectedSetName () {
			Tuple<ulong, string> selected = filterSets.FirstOrDefault (set => set.Item1 == optimizer.SelectedSet);
			return selected == null ? string.Empty : selected.Item2;
		}
	}
}
