/*
 * Manages the view of the model's low-frequency filter. It builds the view from the filter source,
 * keeps the view's name, description and active set in step with the model, and turns user edits
 * into change notifications plus undo restore points. ValueChanged takes the filter name from the
 * view's Name. Removed finds the filter whose RdnetSet matches the view's Description. Both edits
 * are ignored while the selected set is Local.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVALIN.Filters.Gui.Interfaces;
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class LowFrequencyFilterController : IDisposable, ISession
    {
        readonly IFilterViewProvider _filterViewController;
        readonly IFilterSource _availableDisplayFilters;
        readonly IFilterItem _lowFrequencyFilterModel;
        readonly IFilterSetItem m_filterSetTypeModel;
        readonly IFilterNotifier _changeLowFrequencyFilterOperation;
        readonly IUndoHistory _undoHistory;
        IFilterView _guiView;

        public LowFrequencyFilterController(IFilterViewProvider filterViewController, IFilterSource availableDisplayFilters, IFilterItem lowFrequencyFilterModel, IFilterSetItem filterSetTypeModel, IFilterNotifier changeLowFrequencyFilterOperation, IUndoHistory undoHistory)
        {
            ArgumentChecks.ThrowIfNullNamed(filterViewController, "filterViewFactory");
            ArgumentChecks.ThrowIfNullNamed(availableDisplayFilters, "availableDisplayFilters");
            ArgumentChecks.ThrowIfNullNamed(lowFrequencyFilterModel, "lowFrequencyFilterModel");
            ArgumentChecks.ThrowIfNullNamed(filterSetTypeModel, "filterSetTypeModel");
            ArgumentChecks.ThrowIfNullNamed(changeLowFrequencyFilterOperation, "changeLowFrequencyFilterOperation");
            ArgumentChecks.ThrowIfNullNamed(undoHistory, "undoHistory");

            _filterViewController = filterViewController;
            _availableDisplayFilters = availableDisplayFilters;
            _lowFrequencyFilterModel = lowFrequencyFilterModel;
            this.m_filterSetTypeModel = filterSetTypeModel;
            _changeLowFrequencyFilterOperation = changeLowFrequencyFilterOperation;
            _undoHistory = undoHistory;

            this.m_filterSetTypeModel.Modified += HandleActiveFilterSetHasChanged;
            _lowFrequencyFilterModel.Changed += HandleOnTheSideLowFrequencyFilterHasChangedInTheModel;
            AddFilterViewControllerToLowFrequencyFilterGui();
        }

        /// <summary>
        /// Returns the view made in the constructor; FiltersController passes it to the panel's
        /// Apply.
        /// </summary>
        public object Handle
        {
            get { return _guiView; }
        }

        void HandleActiveFilterSetHasChanged()
        {
            _guiView.ActiveFilterSet = FilterSetTypeMapper.ToGuiFilterSetType(m_filterSetTypeModel.SelectedFilterSet);
        }

        /// <summary>
        /// A label change in the model, from any source, renames the view and recomputes its
        /// description.
        /// </summary>
        void HandleOnTheSideLowFrequencyFilterHasChangedInTheModel()
        {
            _guiView.Name = _lowFrequencyFilterModel.Label;
            UpdateGuiDataProvider();
        }

        void AddFilterViewControllerToLowFrequencyFilterGui()
        {
            _guiView = _filterViewController.GetView();
            // The Rdnet list names every filter, while the Local list holds the RdnetSet values of
            // only those filters that have one.
            _guiView.AvailableFiltersRdnet = _availableDisplayFilters.RdnetFilters.Select(x => x.Name);
            _guiView.AvailableFiltersLocal = FiltersMarkedForDisplay().Select(x => x.RdnetSet.Value);
            _guiView.Name = _lowFrequencyFilterModel.Label;
            UpdateGuiDataProvider();
            _guiView.ActiveFilterSet = FilterSetTypeMapper.ToGuiFilterSetType(m_filterSetTypeModel.SelectedFilterSet);

            // Handlers are attached after the view is filled, so the assignments above are made
            // before any handler is attached.
            _guiView.ValueChanged += HandleGuiViewHasChanged;
            _guiView.Removed += HandleGuiViewLocalHasChanged;
        }

        /// <summary>
        /// Resolves the description from the model label. The label must match exactly one filter
        /// name, or Single throws. If that filter has an RdnetSet, that is the description.
        /// Otherwise its LocalSet names a second filter, whose RdnetSet is used. Example: label "A"
        /// has no RdnetSet and LocalSet "B", and B has RdnetSet "x", so the description is "x".
        /// </summary>
        void UpdateGuiDataProvider()
        {
            var currentFilter = _availableDisplayFilters.RdnetFilters.Single(x => x.Name == _lowFrequencyFilterModel.Label);
            if (currentFilter.RdnetSet.HasValue)
            {
                _guiView.Description = currentFilter.RdnetSet.Value;
                return;
            }

            var currentLocalFilter = _availableDisplayFilters.RdnetFilters.Single(x => x.Name == currentFilter.LocalSet.Value);
            _guiView.Description = currentLocalFilter.RdnetSet.Value;
        }

        void HandleGuiViewHasChanged()
        {
            // Under the Local set, view edits are not forwarded to the model and no restore point
            // is made.
            if (m_filterSetTypeModel.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Local)
                return;
            var selectedFilterName = _guiView.Name;
            ChangeFilter(selectedFilterName);
            UpdateGuiDataProvider();
            // The restore point reads _guiView.Name after the description refresh, so it names the
            // filter that was sent.
            _undoHistory.CreateRestorePoint("Low Frequency Filter changed", String.Format("Low Frequency Filter changed to '{0}'", _guiView.Name));
        }

        void HandleGuiViewLocalHasChanged()
        {
            if (m_filterSetTypeModel.SelectedFilterSet == IXVALIN.Filters.Model.FilterSetTypes.Local)
                return;
            // Reverse lookup: exactly one displayed filter may carry an RdnetSet equal to the
            // view's Description, or Single throws.
            var selectedFilterName = FiltersMarkedForDisplay().Single(x => x.RdnetSet.Value == _guiView.Description).Name;
            ChangeFilter(selectedFilterName);
            // Writes the resolved name back so the view shows the filter that was actually
            // selected.
            GoToFilterName(selectedFilterName);
            _undoHistory.CreateRestorePoint("Low Frequency Filter changed", "Low Frequency Filter changed to '" + _guiView.Description + "'");
        }

        void GoToFilterName(string selectedFilterName)
        {
            _guiView.Name = selectedFilterName;
        }

        void ChangeFilter(string filter)
        {
            _changeLowFrequencyFilterOperation.Notify(filter);
        }

        IEnumerable<FilterDefinition> FiltersMarkedForDisplay()
        {
            // Lazily evaluated, so each call filters the current RdnetFilters again.
            return _availableDisplayFilters.RdnetFilters.Where(x => x.RdnetSet.HasValue);
        }

        public void Dispose()
        {
            // Detaches only the two model subscriptions.
            this.m_filterSetTypeModel.Modified -= HandleActiveFilterSetHasChanged;
            _lowFrequencyFilterModel.Changed     -= HandleOnTheSideLowFrequencyFilterHasChangedInTheModel;
        }
    }
}
