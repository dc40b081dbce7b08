/*
 * Drives the high-frequency lift buttons on the filter panel and mirrors the model's
 * high-frequency lift counter into the panel. The panel's HighFrequencyChanged event starts the
 * lift operation and LowFrequencyChanged stops it. After either one, an undo restore point is
 * recorded and the buttons are refreshed. Model CounterChanged and selected-set Modified events
 * refresh the buttons, and LiftDownRequested copies the counter again. The constructor syncs the
 * counter and the buttons once before any event fires.
 */
using BRASATRA.Plugin.UndoHistory;
using System;
using System.Linq;

namespace IxvalinFilters
{
    class HighFrequencyLiftController : IDisposable, PanelController
    {
        readonly IFilterController _model;
        readonly IFilterCatalog _indexToRdnetDisplayNameMap;
        readonly ILifecycle _liftHighFrequencyFiltersOperation;
        readonly IUndoHistory _undoHistory;
        readonly IFilterPanel _filtersView;

        public HighFrequencyLiftController(IFilterController model, IFilterPanel filtersView, IFilterCatalog indexToRdnetDisplayNameMap, ILifecycle liftHighFrequencyFiltersOperation, IUndoHistory undoHistory)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(filtersView, "filtersView");
            ArgumentChecks.ThrowIfNullNamed(indexToRdnetDisplayNameMap, "indexToRdnetDisplayNameMap");
            ArgumentChecks.ThrowIfNullNamed(liftHighFrequencyFiltersOperation, "liftHighFrequencyFiltersOperation");
            ArgumentChecks.ThrowIfNullNamed(undoHistory, "undoHistory");

            _model = model;
            _filtersView = filtersView;
            _indexToRdnetDisplayNameMap = indexToRdnetDisplayNameMap;
            _liftHighFrequencyFiltersOperation = liftHighFrequencyFiltersOperation;
            _undoHistory = undoHistory;

            // LiftDownRequested is the only event that copies the high-frequency counter into the
            // panel after construction.
            _model.LiftDownRequested += ModelChangedHighFrequencyFilterLiftCounter;
            _model.CounterChanged += ModelChangedActiveFilterSet;
            _model.SelectedSet.Modified += ModelChangedActiveFilterSet;
            // Handler names cross here: HighFrequencyChanged goes to the Down handler, which calls
            // Start, and LowFrequencyChanged goes to the Up handler, which calls Stop.
            _filtersView.HighFrequencyChanged += HandleLiftHighFrequencyFilterDownTypeChanged;
            _filtersView.LowFrequencyChanged += HandleLiftHighFrequencyFilterUpTypeChanged;


            // Without these two calls the panel would show stale state until the first model
            // event.
            ModelChangedHighFrequencyFilterLiftCounter();
            UpdateLiftHighFrequencyFilterButtons();
        }

        void ModelChangedHighFrequencyFilterLiftCounter()
        {
            _filtersView.HighFrequencyLiftCounter = _model.HighFrequencyLiftCounter;
        }

        void HandleLiftHighFrequencyFilterUpTypeChanged()
        {
            var operation = _liftHighFrequencyFiltersOperation;
            operation.Stop();

            // Both directions record the same title with an empty description.
            _undoHistory.CreateRestorePoint("High Frequency Filter lifted", "");
            UpdateLiftHighFrequencyFilterButtons();
        }

        void HandleLiftHighFrequencyFilterDownTypeChanged()
        {
            var operation = _liftHighFrequencyFiltersOperation;
            operation.Start();

            _undoHistory.CreateRestorePoint("High Frequency Filter lifted", "");
            UpdateLiftHighFrequencyFilterButtons();
        }

        void ModelChangedActiveFilterSet()
        {
            UpdateLiftHighFrequencyFilterButtons();
        }

        void UpdateLiftHighFrequencyFilterButtons()
        {
            // Up is enabled when any lift value still has a next index inside the active map, and
            // Down is enabled when any lift value is above 0. Example with a map of 4 entries:
            // values {3, 0} enable both, because 0+1<4 and 3>0. Values {0, 0} enable only Up. An
            // empty LiftValues disables both.
            _filtersView.HighFrequencyLiftUpEnabled = !LiftUpIsNotPossible();
            _filtersView.HighFrequencyLiftDownEnabled = !LiftDownIsNotPossible();
        }

        bool LiftDownIsNotPossible()
        {
            return !_model.LiftValues.Any(index => index > 0);
        }

        bool LiftUpIsNotPossible()
        {
            return !_model.LiftValues.Any(HasNext);
        }
        
        bool HasNext(int index)
        {
            // An index counts as having a next entry only if index+1 is still a valid position in
            // the map chosen by ActiveFilterSetCount.
            return index + 1 < ActiveFilterSetCount();
        }

		private int ActiveFilterSetCount() {
			// The size depends on the selected set. The Rdnet set uses RdnetMap and every other
			// set uses HighFrequencyMap, as the lift operation does.
			return _model.SelectedSet.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Rdnet ? _indexToRdnetDisplayNameMap.RdnetMap.Count : _indexToRdnetDisplayNameMap.HighFrequencyMap.Count;
		}

        /// <summary>
        /// Detaches all five subscriptions made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _model.LiftDownRequested -= ModelChangedHighFrequencyFilterLiftCounter;
            _model.CounterChanged -= ModelChangedActiveFilterSet;
            _model.SelectedSet.Modified -= ModelChangedActiveFilterSet;
            _filtersView.HighFrequencyChanged -= HandleLiftHighFrequencyFilterDownTypeChanged;
            _filtersView.LowFrequencyChanged -= HandleLiftHighFrequencyFilterUpTypeChanged;
        }
    }
}
