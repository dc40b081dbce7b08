/*
 * Assigns a named high-frequency filter to one channel. It finds the channel by reference identity
 * of the filter item in the model, relabels the item, pushes the combined low- and high-frequency
 * filter to that channel, and stores the name's position in the current set's display map as that
 * channel's lift value.
 */
using IXVALIN.Filters.Model;

namespace IxvalinFilters
{
    internal class HighFrequencyFilterOperation : IFilterBinder
    {
        private readonly IFilterCatalog _indexToRdnetDisplayNameMap;
        private readonly IFilterController _model;
        private readonly IFilterUpdater _setFilterOperation;

        public HighFrequencyFilterOperation(IFilterCatalog indexToRdnetDisplayNameMap,
            IFilterController model, IFilterUpdater setFilterOperation)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(indexToRdnetDisplayNameMap, "indexToRdnetDisplayNameMap");
            ArgumentChecks.ThrowIfNullNamed(setFilterOperation, "setFilterOperation");
            
            _indexToRdnetDisplayNameMap = indexToRdnetDisplayNameMap;
            _model = model;
            _setFilterOperation = setFilterOperation;
        }

        public void Bind(IFilterItem hpFilter, string ixvalinFilter)
        {
            var index = -1;
            // Items are compared by reference, not by label, and the loop does not break, so if
            // the same item appeared twice the last index would win.
            for (var i = 0; i < _model.Filters.Count; ++i)
            {
                var foundFilter = _model.Filters[i];
                var sameObject = hpFilter == foundFilter;
                if (sameObject)
                {
                    index = i;
                }
            }
            if (index == -1)
            {
                throw new System.ArgumentException("The provided high frequency filter model is not contained in the model!");
            }

            hpFilter.Label = ixvalinFilter;
            // The label is already changed before Update runs, so if the name pair is not found in
            // the filter data and Update throws, the model keeps the new label.
            _setFilterOperation.Update(index, _model.ActiveFilter.Label, ixvalinFilter);

            // A copy is edited and then assigned, so the model's LiftValues setter receives a new
            // list. The lift list must be at least as long as the filter list, or the indexer
            // throws.
            var hfDisplayList = new System.Collections.Generic.List<int>(_model.LiftValues);
            hfDisplayList[index] = GetHighFrequencyFilterSelectionIndex(ixvalinFilter);

            _model.LiftValues = hfDisplayList;
        }

        /// <summary>
        /// Searches the Rdnet map when that set is selected and the high-frequency map otherwise.
        /// It returns -1 when the name is not in that map.
        /// </summary>
        private int GetHighFrequencyFilterSelectionIndex(string filter)
        {
            if (_model.SelectedSet.SelectedFilterSet == FilterSetTypes.Rdnet)
            {
                return _indexToRdnetDisplayNameMap.RdnetMap.ContainsValue(filter) ? _indexToRdnetDisplayNameMap.RdnetMap.GetKey(filter) : -1;
            }
            return _indexToRdnetDisplayNameMap.HighFrequencyMap.ContainsValue(filter) ? _indexToRdnetDisplayNameMap.HighFrequencyMap.GetKey(filter) : -1;
        }
    }
}
