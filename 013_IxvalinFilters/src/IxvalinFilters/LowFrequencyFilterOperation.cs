/*
 * Sets the one low-frequency label shared by all channels and pushes every channel again, because
 * each channel's DSP filter is built from this label together with that channel's own
 * high-frequency label.
 */
namespace IxvalinFilters
{
    internal class LowFrequencyFilterOperation : IFilterNotifier
    {
        private readonly IFilterController _model;
        private readonly IFilterUpdater _setFilterOperation;

        public LowFrequencyFilterOperation(IFilterController model, IFilterUpdater setFilterOperation)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(setFilterOperation, "setFilterOperation");

            _model = model;
            _setFilterOperation = setFilterOperation;
        }

        public void Notify(string ixvalinFilter)
        {
            _model.ActiveFilter.Label = ixvalinFilter;
            ChangeAllInOutputChannelsAccess();
        }

        private void ChangeAllInOutputChannelsAccess()
        {
            // If Update throws partway through, the channels before it already have the new
            // filter, while the rest keep their old one.
            for (var i = 0; i < _model.Filters.Count; ++i)
            {
                _setFilterOperation.Update(i, _model.ActiveFilter.Label,
                    _model.Filters[i].Label);
            }
        }
    }
}
