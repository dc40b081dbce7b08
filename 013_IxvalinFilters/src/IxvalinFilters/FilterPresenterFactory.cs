/*
 * Holds the dependencies that every filter view shares and builds a new FilterViewPresenter on
 * each Create call, pairing them with the item model and filter-set type model passed in.
 */
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Model;
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    internal class FilterPresenterFactory : IFilterCreator
    {
        private IFilterViewProvider _filterViewFactory;
        private readonly IFilterSource _availableDisplayFilters;
        private readonly IFilterBinder _changeHighFrequencyFilterOperation;
        private readonly IUndoHistory _undoHistory;

        /// <summary>
        /// Arguments are stored unchecked; a null only surfaces at Create, where the
        /// FilterViewPresenter constructor validates them.
        /// </summary>
        public FilterPresenterFactory(
            IFilterSource availableDisplayFilters,
            IFilterViewProvider filterViewFactory,
            IFilterBinder changeHighFrequencyFilterOperation,
            IUndoHistory undoHistory)
        {
            this._availableDisplayFilters = availableDisplayFilters;
            this._filterViewFactory = filterViewFactory;
            this._changeHighFrequencyFilterOperation = changeHighFrequencyFilterOperation;
            this._undoHistory = undoHistory;
        }

        /// <summary>
        /// Each call fetches a separate view and subscribes to both models; the presenter is
        /// IDisposable, and disposing it removes those model subscriptions.
        /// </summary>
        public FilterHandle Create(IFilterItem highFrequencyFilterModel, IFilterSetItem filterSetTypeModel)
        {
            return new FilterViewPresenter(
                    _filterViewFactory,
                    _availableDisplayFilters,
                    highFrequencyFilterModel,
                    filterSetTypeModel,
                    _changeHighFrequencyFilterOperation,
                    _undoHistory);
        }
    }
}
