/*
 * Keeps one filter view in step with an item model, whose Label names the selected high-frequency
 * filter, and with the filter-set type model. The constructor validates and stores its inputs and
 * subscribes to both models; Create then fetches the view, fills its lists and initial values, and
 * subscribes to its ValueChanged and Removed events. A user choice is handled only in the matching
 * set type: it goes to IFilterBinder.Bind, the view is refreshed and an undo restore point is
 * recorded. Dispose removes the model subscriptions.
 */
using IXVALIN.Filters;
using IXVALIN.Filters.Model;
using BRASATRA.Plugin.UndoHistory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxvalinFilters
{
    internal class FilterViewPresenter : IDisposable, FilterHandle
    {
        #region member

        private readonly IFilterViewProvider _filterViewFactory;
        private readonly IFilterItem _highFrequencyFilterModel;
        private readonly IFilterSource _availableDisplayFilters;
        private readonly IFilterSetItem _sourceModel;
        private readonly IFilterBinder _changeHighFrequencyFilterOperation;
        private readonly IUndoHistory _undoHistory;
        /// <summary>
        /// Assigned by Create at the end of the constructor; every handler writes to it.
        /// </summary>
        private IXVALIN.Filters.Gui.Interfaces.IFilterView _view;

        #endregion member

        #region ctor

        public FilterViewPresenter(
            IFilterViewProvider filterViewFactory,
            IFilterSource availableDisplayFilters,
            IFilterItem highFrequencyFilterModel,
            IFilterSetItem filterSetTypeModel,
            IFilterBinder changeHighFrequencyFilterOperation,
            IUndoHistory undoHistory)
        {
            ArgumentChecks.ThrowIfNullNamed(highFrequencyFilterModel, nameof(highFrequencyFilterModel));

            ArgumentChecks.ThrowIfNullNamed(filterViewFactory, nameof(filterViewFactory));

            ArgumentChecks.ThrowIfNullNamed(availableDisplayFilters, nameof(availableDisplayFilters));

            ArgumentChecks.ThrowIfNullNamed(highFrequencyFilterModel, nameof(highFrequencyFilterModel));

            ArgumentChecks.ThrowIfNullNamed(filterSetTypeModel, nameof(filterSetTypeModel));

            ArgumentChecks.ThrowIfNullNamed(changeHighFrequencyFilterOperation, nameof(changeHighFrequencyFilterOperation));

            ArgumentChecks.ThrowIfNullNamed(undoHistory, nameof(undoHistory));

            _filterViewFactory = filterViewFactory;

            _availableDisplayFilters = availableDisplayFilters;

            _highFrequencyFilterModel = highFrequencyFilterModel;

            _sourceModel = filterSetTypeModel;

            _changeHighFrequencyFilterOperation = changeHighFrequencyFilterOperation;

            _undoHistory = undoHistory;

            // Both subscriptions are undone in Dispose.
            _sourceModel.Modified += new Action(FilterSetType_Changed);

            _highFrequencyFilterModel.Changed += new Action(HighFrequencyFilterModel_Changed);

            Create();
        }

        #endregion ctor

        /// <summary>
        /// Exposes the view as a plain object for the host to place.
        /// </summary>
        public object View
        {
            get { return _view; }
        }

        #region methods

        private void FilterSetType_Changed()
        {
            _view.ActiveFilterSet = Convert(_sourceModel.SelectedFilterSet);
        }

        private void HighFrequencyFilterModel_Changed()
        {
            _view.Name = _highFrequencyFilterModel.Label;

            HighFrequencyFilter_Changed();
        }

        private void Create()
        {
            _view = _filterViewFactory.GetView();

            //Set available filters from generic xml info file (ISystemDefinitionFilterData)
            _view.AvailableFiltersRdnet = _availableDisplayFilters.LocalFilters.Select(filter => filter.Name);

            // Lists the RdnetSet values of LocalFilters entries that have one; Where and Select
            // are deferred, so the sequence is evaluated when the view enumerates it.
            _view.AvailableFiltersLocal = GetAvailableFilterIndicesLocalForRdnet().Select(filter => filter.RdnetSet.Value);

            //Needed to initialize UI with a filter value
            _view.Name = _highFrequencyFilterModel.Label;

            // Fills Description from the current Label before any view event is attached.
            HighFrequencyFilter_Changed();

            _view.ActiveFilterSet = Convert(_sourceModel.SelectedFilterSet);

            // Attached only after Name, Description and ActiveFilterSet are set, so if the view
            // raises these events while they are assigned, no Bind or restore point follows.
            _view.ValueChanged += new Action(RdnetSelected_Changed);

            _view.Removed += new Action(Local_Changed);
        }

        private void RdnetSelected_Changed()
        {
            // In Local mode, selections arrive through Local_Changed instead.
            if (_sourceModel.SelectedFilterSet == FilterSetTypes.Local)
                return;

            // The view's Name is taken as the newly chosen high-frequency filter name.
            var lfDisplayName = _view.Name;

            // Apply changes to filter
            SetHighFrequencyFilter(lfDisplayName);

            //Recalc and update UI
            HighFrequencyFilter_Changed();

            // Created after Bind and the refresh, with the view's Name in the text.
            _undoHistory.CreateRestorePoint("High Frequency Filter changed", "High Frequency Filter changed to '" + _view.Name + "'");
        }

        private void Local_Changed()
        {
            // The counterpart of the check in RdnetSelected_Changed: this handler proceeds in any
            // mode except Rdnet.
            var proceed = _sourceModel.SelectedFilterSet != FilterSetTypes.Rdnet;

            if (!proceed) return;

            // Maps the chosen rdnet set value back to the filter carrying it; for example,
            // Description "16" with an entry "15" whose RdnetSet is "16" binds "15". Single throws
            // when no entry, or more than one, carries that value.
            var lfDisplayName = GetAvailableFilterIndicesLocalForRdnet().Single(filter => filter.RdnetSet.Value == _view.Description).Name;

            //Apply changes to filter
            SetHighFrequencyFilter(lfDisplayName);

            ShowFilter(lfDisplayName);

            _undoHistory.CreateRestorePoint("High Frequency Filter changed", "High Frequency Filter changed to '" + _view.Description + "'");
        }

        private void ShowFilter(string displayName)
        {
            _view.Name = displayName;
        }

        private void HighFrequencyFilter_Changed()
        {
            // Single throws unless exactly one LocalFilters entry has the Label as its name.
            var find = _availableDisplayFilters.LocalFilters.Single(filter => filter.Name == _highFrequencyFilterModel.Label);

            if (find.RdnetSet.HasValue)
            {
                _view.Description = find.RdnetSet.Value;
            }
            else
            {
                // A filter without its own RdnetSet shows that of the filter its LocalSet names;
                // for example, Label "15" parsed with "_LOC_SET20" shows the RdnetSet of filter
                // "20", and Single throws if no such filter exists.
                var locFilter = _availableDisplayFilters.LocalFilters.Single(filter => filter.Name == find.LocalSet.Value);

                _view.Description = locFilter.RdnetSet.Value;
            }
        }

        private void SetHighFrequencyFilter(string lowFrequency)
        {
            _changeHighFrequencyFilterOperation.Bind(_highFrequencyFilterModel, lowFrequency);
        }

        /// <summary>
        /// Maps the model enum to the GUI enum of the same name; any other value throws.
        /// </summary>
        private IXVALIN.Filters.Gui.Interfaces.FilterSetTypes Convert(FilterSetTypes type)
        {
            switch (type)
            {
                case FilterSetTypes.Rdnet:
                    return IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Rdnet;

                case FilterSetTypes.Local:
                    return IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Local;

                default:
                    throw new Exception("Unknown filter set type!");
            }
        }

        #endregion methods

        #region properties

        /// <summary>
        /// Returns all filters that have a rdnet set
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FilterDefinition> GetAvailableFilterIndicesLocalForRdnet()
        {
            // Deferred, so each call filters LocalFilters afresh.
            var lfFilters = _availableDisplayFilters.LocalFilters.Where(filter => filter.RdnetSet.HasValue);

            return lfFilters;
        }

        #endregion properties

        public void Dispose()
        {
            // A new Action over the same target and method compares equal to the one added in the
            // constructor, so these removals detach the original handlers.
            _sourceModel.Modified -= new Action(FilterSetType_Changed);

            _highFrequencyFilterModel.Changed -= new Action(HighFrequencyFilterModel_Changed);
        }
    }
}
