/*
 * Holds the filter source, view provider, change notifier and undo history so that CreateSession
 * can build a LowFrequencyFilterController for a given filter item and filter-set item.
 */
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class LowFrequencyFilterControllerFactory : ISessionFactory
    {
        private readonly IFilterViewProvider _filterViewControllerFactory;
        private readonly IFilterSource _availableDisplayFilters;
        private readonly IFilterNotifier _changeLowFrequencyFilterOperation;
        private readonly IUndoHistory _undoHistory;

        public LowFrequencyFilterControllerFactory(IFilterSource availableDisplayFilters, IFilterViewProvider filterViewControllerFactory, IFilterNotifier changeLowFrequencyFilterOperation, IUndoHistory undoHistory)
        {
            _availableDisplayFilters = availableDisplayFilters;
            _filterViewControllerFactory = filterViewControllerFactory;
            _changeLowFrequencyFilterOperation = changeLowFrequencyFilterOperation;
            _undoHistory = undoHistory;
        }

        /// <summary>
        /// Each call builds a new controller, which immediately asks the view provider for a view
        /// and subscribes to both items passed in. The returned session must be disposed to release
        /// those subscriptions.
        /// </summary>
        public ISession CreateSession(IFilterItem filterModel, IFilterSetItem m_filterSetTypeModel)
        {
            return new LowFrequencyFilterController(_filterViewControllerFactory, _availableDisplayFilters, filterModel, m_filterSetTypeModel, _changeLowFrequencyFilterOperation, _undoHistory);
        }
    }
}
