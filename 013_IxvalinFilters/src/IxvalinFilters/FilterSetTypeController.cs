/*
 * Keeps the filter panel's active filter set and the model's selected set in step in both
 * directions. A Modified event on the model's selected set maps the set type and writes it to the
 * panel. A change made in the panel maps the panel value back and passes it to the selector,
 * resets both lift counters and records an undo restore point. Dispose detaches both handlers.
 */
using System;
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class FilterSetTypeController : IDisposable, PanelView
    {
        readonly IFilterController _model;
        readonly IFilterPanel _filtersView;
        readonly IFilterSetSelector _changeFilterSetTypeOperation;
        readonly IUndoHistory _undoHistory;

        public FilterSetTypeController(IFilterController model, IFilterPanel filtersView, IFilterSetSelector changeFilterSetTypeOperation, IUndoHistory undoHistory)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(filtersView, "view");
            ArgumentChecks.ThrowIfNullNamed(changeFilterSetTypeOperation, "changeFilterSetTypeOperation");
            ArgumentChecks.ThrowIfNullNamed(undoHistory, "undoHistory");

            _model = model;
            _filtersView = filtersView;
            _changeFilterSetTypeOperation = changeFilterSetTypeOperation;
            _undoHistory = undoHistory;

            _model.SelectedSet.Modified += ModelChangedActiveFilterSet;
            // The panel is seeded from the model before the FilterSetTypeChanged handler is attached, so this
            // first assignment is not handled as a user change.
            _filtersView.ActiveFilterSet = FilterSetTypeMapper.ToGuiFilterSetType(_model.SelectedSet.SelectedFilterSet);
            _filtersView.FilterSetTypeChanged += ActiveFilterSetChanged;
        }

        /// <summary>
        /// Runs on every Modified event of the selected set, including ones raised by the selector
        /// call in ActiveFilterSetChanged.
        /// </summary>
        void ModelChangedActiveFilterSet()
        {
                _filtersView.ActiveFilterSet = FilterSetTypeMapper.ToGuiFilterSetType(_model.SelectedSet.SelectedFilterSet);
        }

        void ActiveFilterSetChanged()
        {
            _changeFilterSetTypeOperation.SelectFilterSet(FilterSetTypeMapper.ToModelFilterSetType(_filtersView.ActiveFilterSet));
			// Both lift counters go back to 0 only when the change comes from the panel; a set
			// change that starts in the model leaves them as they are.
			_model.LowFrequencyLiftCounter = 0;
			_model.HighFrequencyLiftCounter = 0;
            // The description reads the panel value after SelectFilterSet has run, so it names the
            // set the user chose.
            _undoHistory.CreateRestorePoint("Filter Set changed", "Filter Set changed to '" + _filtersView.ActiveFilterSet +"'");
        }
        
        public void Dispose()
        {
            _model.SelectedSet.Modified -= ModelChangedActiveFilterSet;
            _filtersView.FilterSetTypeChanged -= ActiveFilterSetChanged;
        }
    }
}
