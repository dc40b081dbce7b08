/*
 * Switches the model between the Rdnet and Local filter sets. Selecting Local replaces the active
 * low-frequency label, and each channel label whose display filter has no Rdnet counterpart, with
 * that filter's local name; if anything changed, every channel is pushed again. For either set, it
 * then recomputes each channel's lift value as the index of its label in that set's display map,
 * or -1 when the label is not there.
 */
using System.Collections.Generic;
using System.Linq;
using IXVALIN.Filters.Model;

namespace IxvalinFilters
{
    internal class ChangeFilterSetTypeOperation : IFilterSetSelector
    {
        private readonly IFilterSource _availableDisplayFilters;
        private readonly IFilterCatalog _indexToRdnetDisplayNameMap;
        private readonly IFilterController _model;
        private readonly IFilterUpdater _setFilterOperation;

        public ChangeFilterSetTypeOperation(IFilterSource availableDisplayFilters, IFilterCatalog indexToRdnetDisplayNameMap,
            IFilterController model, IFilterUpdater setFilterOperation)
        {
            ArgumentChecks.ThrowIfNullNamed(availableDisplayFilters, "availableDisplayFilters");
            ArgumentChecks.ThrowIfNullNamed(indexToRdnetDisplayNameMap, "indexToRdnetDisplayNameMap");
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(setFilterOperation, "setFilterOperation");
            
            _availableDisplayFilters = availableDisplayFilters;
            _indexToRdnetDisplayNameMap = indexToRdnetDisplayNameMap;
            _model = model;
            _setFilterOperation = setFilterOperation;
        }

        public void SelectFilterSet(FilterSetTypes filterSetType)
        {
            // The set is stored first because the later index lookups read SelectedFilterSet.
            _model.SelectedSet.SelectedFilterSet = filterSetType;

            // Only Local triggers relabeling; selecting Rdnet just recomputes the lift values
            // below.
            switch (filterSetType)
            {
                case FilterSetTypes.Local:
                {
                    var lowFrequencyChanged = ChangeLfFilter();
                    // Both results are computed into variables first, because `ChangeLfFilter() ||
                    // ChangeHfFilters()` would skip the high-frequency pass whenever the
                    // low-frequency label changed.
                    var highFrequencyChanged = ChangeHfFilters();
                    if (lowFrequencyChanged || highFrequencyChanged)
                    {
                        ApplyCurrentFilters();
                    }
                    break;
                }
            }
            UpdateDisplayedHighFrequency();
        }

        private void UpdateDisplayedHighFrequency()
        {
            var newHighFrequencyFilterDisplayValues = new List<int>();
            // The loop runs over the lift list but reads Filters[i], so the filter list must be at
            // least as long as the lift list.
            for (var i = 0; i < _model.LiftValues.Count; ++i)
            {
                newHighFrequencyFilterDisplayValues.Add(GetHighFrequencyFilterSelectionIndex(_model.Filters[i].Label));
            }
            _model.LiftValues = newHighFrequencyFilterDisplayValues;
        }

        private bool ChangeLfFilter()
        {
            if (!IsCurrentLowFrequencyFilterMissingInRdnetSet())
            {
                return false;
            }

            // The replacement local name is read from the same Rdnet display entry that was found
            // by the old label.
            _model.ActiveFilter.Label = GetCurrentSelection().LocalSet.Value;
            return true;
        }

        private bool ChangeHfFilters()
        {
            var notPresentHf = GetHfNotPresentInRdnetSet();
            foreach (var id in notPresentHf)
            {
                _model.Filters[id].Label = GetHighFrequencySelection(id).LocalSet.Value;
            }
            return notPresentHf.Any();
        }

        private bool IsCurrentLowFrequencyFilterMissingInRdnetSet()
        {
            return GetCurrentSelection().RdnetSet.IsEmpty;
        }

        private FilterDefinition GetCurrentSelection()
        {
            // Single throws unless exactly one Rdnet display filter has the active label as its
            // name.
            return _availableDisplayFilters.RdnetFilters.Single(IsFilterIdApplicable);
        }

        private FilterDefinition GetHighFrequencySelection(int id)
        {
            // Single throws unless exactly one local display filter has the channel's current
            // label as its name.
            return _availableDisplayFilters.LocalFilters.Single(f => f.Name == _model.Filters[id].Label);
        }

        private IEnumerable<int> GetHfNotPresentInRdnetSet()
        {
            // All affected indexes are collected before any label is replaced, so replacing one
            // label does not change which channels are detected.
            var ints = new List<int>();
            for (var i = 0; i < _model.Filters.Count; ++i)
            {
                if (GetHighFrequencySelection(i).RdnetSet.IsEmpty)
                {
                    ints.Add(i);
                }
            }
            return ints;
        }

        private void ApplyCurrentFilters()
        {
            for (var i = 0; i < _model.Filters.Count; ++i)
            {
                _setFilterOperation.Update(i, _model.ActiveFilter.Label, _model.Filters[i].Label);
            }
        }

        /// <summary>
        /// Returns -1 when the label is not in the selected set's map; matching is on the name, not
        /// the filter object.
        /// </summary>
        private int GetHighFrequencyFilterSelectionIndex(string id)
        {
            if (_model.SelectedSet.SelectedFilterSet == FilterSetTypes.Rdnet)
            {
                return _indexToRdnetDisplayNameMap.RdnetMap.ContainsValue(id) ? _indexToRdnetDisplayNameMap.RdnetMap.GetKey(id) : -1;
            }
            return _indexToRdnetDisplayNameMap.HighFrequencyMap.ContainsValue(id) ? _indexToRdnetDisplayNameMap.HighFrequencyMap.GetKey(id) : -1;
        }

        private bool IsFilterIdApplicable(FilterDefinition filter)
        {
            return filter.Name == _model.ActiveFilter.Label;
        }
    }
}
