/*
 * Moves every channel's lift value one step and reapplies the filter names those values point to.
 * Start lowers all values by one and decrements HighFrequencyLiftCounter; Stop raises them by one
 * and increments it. After the shift, each value that still falls inside the current set's display
 * map becomes that channel's label and is pushed to the DSP.
 */
using System.Collections.Generic;
using IXVALIN.Filters.Model;

namespace IxvalinFilters
{
    internal class LiftCounterOperation : ILifecycle
    {
        private readonly IFilterCatalog _indexToRdnetDisplayNameMap;
        private readonly IFilterController _model;
        private readonly IFilterUpdater _setFilterOperation;

        public LiftCounterOperation(IFilterCatalog indexToRdnetDisplayNameMap,
            IFilterController model,
            IFilterUpdater setFilterOperation)
        {
            ArgumentChecks.ThrowIfNullNamed(indexToRdnetDisplayNameMap, "indexToRdnetDisplayNameMap");
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(setFilterOperation, "setFilterOperation");

            _indexToRdnetDisplayNameMap = indexToRdnetDisplayNameMap;
            _model = model;
            _setFilterOperation = setFilterOperation;
        }

        public void Start()
        {
            // The values are shifted before the loop reads them. For example, with values [0,3]
            // and a map of 5 entries, the list becomes [-1,2]; -1 is skipped and 2 passes the `<
            // 4` check, so entry 2 is applied. Values outside the range are still shifted but
            // leave their label unchanged.
            CheckLift(-1);
            for (var i = 0; i < _model.LiftValues.Count; ++i)
            {
                if (_model.LiftValues[i] >= 0)
                {
                    if (_model.LiftValues[i] < NumberOfModelEntries() - 1)
                    {
                        var filterName = GetFilterName(_model.LiftValues[i]);
                        _model.Filters[i].Label = filterName;
                        _setFilterOperation.Update(i, _model.ActiveFilter.Label, filterName);
                    }
                }
            }
            // The counter changes even when no channel was relabeled.
            _model.HighFrequencyLiftCounter -= 1;
        }

        public void Stop()
        {
            // For example, with values [4,0] and a map of 5 entries, the list becomes [5,1]; 5
            // fails the `< 5` check and 1 is applied. A value of 0 after the shift is never
            // applied here.
            CheckLift(1);

            for (var i = 0; i < _model.LiftValues.Count; ++i)
            {
                if (_model.LiftValues[i] > 0)
                {
                    if (_model.LiftValues[i] < NumberOfModelEntries())
                    {
                        var filterName = GetFilterName(_model.LiftValues[i]);
                        _model.Filters[i].Label = filterName;
                        _setFilterOperation.Update(i, _model.ActiveFilter.Label, filterName);
                    }
                }
            }
            _model.HighFrequencyLiftCounter += 1;
        }

        /// <summary>
        /// Adds x to every lift value and assigns a new list, so the model's setter runs once for
        /// the whole shift.
        /// </summary>
        private void CheckLift(int x)
        {
            var newIndexes = new List<int>(_model.LiftValues);
            for (var i = 0; i < newIndexes.Count; ++i)
            {
                newIndexes[i] = newIndexes[i] + x;
            }
            _model.LiftValues = newIndexes;
        }

        /// <summary>
        /// Looks the index up in the Rdnet map or the high-frequency map, depending on the selected
        /// set; NumberOfModelEntries uses the same choice for its bounds.
        /// </summary>
        private string GetFilterName(int index)
        {
            if (_model.SelectedSet.SelectedFilterSet == FilterSetTypes.Rdnet)
            {
                return _indexToRdnetDisplayNameMap.RdnetMap.GetValue(index);
            }
            return _indexToRdnetDisplayNameMap.HighFrequencyMap.GetValue(index);
        }

        private int NumberOfModelEntries()
        {
            if (_model.SelectedSet.SelectedFilterSet == FilterSetTypes.Rdnet)
            {
                return _indexToRdnetDisplayNameMap.RdnetMap.Count;
            }
            return _indexToRdnetDisplayNameMap.HighFrequencyMap.Count;
        }
    }
}
