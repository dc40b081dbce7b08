/*
 * Moves the model's active low-frequency filter one place along an index-to-name map and keeps the
 * panel's lift buttons and counter in step. LocalMap is used while the selected set is Local and
 * LowFrequencyMap otherwise, checked again on every call. A step toward index 0 decrements
 * LowFrequencyLiftCounter and a step toward the end increments it, and each successful step
 * records a restore point. The model's LiftUpRequested copies the counter to the panel.
 */
using System;
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class LowFrequencyLiftController : IDisposable, FilterResult
    {
        readonly IFilterCatalog _indexToDisplayNameMap;
        readonly IFilterController _model;
        readonly IFilterNotifier _changeLowFrequencyFilterOperatiion;
        readonly IUndoHistory _undoHistory;
        readonly IFilterPanel _filtersView;

        public LowFrequencyLiftController(IFilterController model, IFilterPanel filtersView, IFilterCatalog indexToDisplayNameMap, IFilterNotifier changeLowFrequencyFilterOperatiion, IUndoHistory undoHistory)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(filtersView, "filtersView");
            ArgumentChecks.ThrowIfNullNamed(indexToDisplayNameMap, "indexToRdnetDisplayNameMap");
            ArgumentChecks.ThrowIfNullNamed(changeLowFrequencyFilterOperatiion, "changeLowFrequencyFilterOperation");
            ArgumentChecks.ThrowIfNullNamed(undoHistory, "undoHistory");

            _model = model;
            _filtersView = filtersView;
            _indexToDisplayNameMap = indexToDisplayNameMap;
            _changeLowFrequencyFilterOperatiion = changeLowFrequencyFilterOperatiion;
            _undoHistory = undoHistory;

            // FilterSetChanged steps toward index 0 and LowFrequencyLiftUpRequested steps toward the end of the map.
            filtersView.FilterSetChanged += LowFrequencyFilterUpLiftButtonClicked;
            filtersView.LowFrequencyLiftUpRequested += LowFrequencyFilterDownLiftButtonClicked;
            // LiftUpRequested is the only event that copies the low-frequency counter into the
            // panel after construction.
            _model.LiftUpRequested += HandleModelChangedLowFrequencyFilterLiftCounter;
            _model.ActiveFilter.Changed += UpdateLowFrequencyFilterLiftButtons;
            _model.SelectedSet.Modified += ModelChangedActiveFilterSet;

            // The initial sync makes the buttons and counter correct before any event arrives.
            UpdateLowFrequencyFilterLiftButtons();
            HandleModelChangedLowFrequencyFilterLiftCounter();
        }

        void HandleModelChangedLowFrequencyFilterLiftCounter()
        {
            _filtersView.LowFrequencyLiftCounter = _model.LowFrequencyLiftCounter;
        }

        /// <summary>
        /// Steps toward index 0. Example: a map of 5 entries with the active filter at index 2
        /// selects index 1 and lowers the counter by 1. At index 0 nothing changes except the
        /// button refresh.
        /// </summary>
        void LowFrequencyFilterUpLiftButtonClicked()
        {
            int currentIndex = CalcCurIndex(_model.ActiveFilter.Label);
            if (currentIndex > 0)
            {
                string filter = GetNextFilter(currentIndex - 1);
                ChangeFilter(filter);
                DecreaseLiftCounter();
                _undoHistory.CreateRestorePoint("Low Frequency Filter lifted", "Low Frequency Filter lifted down to '" + filter + "'");
            }
            UpdateLowFrequencyFilterLiftButtons();
        }

        void LowFrequencyFilterDownLiftButtonClicked()
        {
            int currentIndex = CalcCurIndex(_model.ActiveFilter.Label);
            // Steps toward the end. With 5 entries, index 4 fails 4 < 4, so no filter change,
            // counter change or restore point happens.
            if (currentIndex < FilterCount() - 1)
            {
                string filter = GetNextFilter(currentIndex + 1);
                ChangeFilter(filter);
                IncreaseLiftCounter();
                _undoHistory.CreateRestorePoint("Low Frequency Filter lifted", "Low Frequency Filter lifted up to '" + filter + "'");
            }
            UpdateLowFrequencyFilterLiftButtons();
        }

        void IncreaseLiftCounter()
        {
            _model.LowFrequencyLiftCounter += 1;
        }

        void DecreaseLiftCounter()
        {
            _model.LowFrequencyLiftCounter -= 1;
        }

        /// <summary>
        /// Enable states follow the current index. With 5 entries, index 0 enables only LiftUp and
        /// index 4 enables only LiftDown. LiftUp here means moving toward the end of the map.
        /// </summary>
        void UpdateLowFrequencyFilterLiftButtons()
        {
            _filtersView.LowFrequencyLiftUpEnabled = CalcCurIndex(_model.ActiveFilter.Label) < FilterCount()-1;
            _filtersView.LowFrequencyLiftDownEnabled = CalcCurIndex(_model.ActiveFilter.Label) > 0;
        }

        void ModelChangedActiveFilterSet()
        {
            // Only ArgumentException is swallowed; any other exception from the lookup still
            // propagates.
            try {
            UpdateLowFrequencyFilterLiftButtons();
            }catch(ArgumentException) {
                // Expected since model can reload between filter A & filter B
                // Therefore filter A controller tries to update for the active filter B
            }
        }

        /// <summary>
        /// GetKey maps a filter name to its map index and GetValue maps an index back to a name;
        /// CalcCurIndex, GetNextFilter and FilterCount all read the selected set at call time, so
        /// they always agree on one map.
        /// </summary>
        int CalcCurIndex(string filter) {
            if(_model.SelectedSet.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Local)
                return _indexToDisplayNameMap.LocalMap.GetKey(filter);
            return _indexToDisplayNameMap.LowFrequencyMap.GetKey(filter);
        }

        string GetNextFilter(int i) {
            if(_model.SelectedSet.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Local)
                return _indexToDisplayNameMap.LocalMap.GetValue(i);
            return _indexToDisplayNameMap.LowFrequencyMap.GetValue(i);
        }

        int FilterCount()
        {
            if(_model.SelectedSet.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Local)
                return _indexToDisplayNameMap.LocalMap.Count;
            return _indexToDisplayNameMap.LowFrequencyMap.Count;

        }

        void ChangeFilter(string filter)
        {
            _changeLowFrequencyFilterOperatiion.Notify(filter);
        }

        /// <summary>
        /// Detaches all five subscriptions made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _filtersView.FilterSetChanged -= LowFrequencyFilterUpLiftButtonClicked;
            _filtersView.LowFrequencyLiftUpRequested -= LowFrequencyFilterDownLiftButtonClicked;
            _model.LiftUpRequested -= HandleModelChangedLowFrequencyFilterLiftCounter;
            _model.ActiveFilter.Changed -= UpdateLowFrequencyFilterLiftButtons;
            _model.SelectedSet.Modified -= ModelChangedActiveFilterSet;
        }
    }
}
