/*
 * Holds the model, filter catalog, change notifier and undo history so that Resolve can build a
 * LowFrequencyLiftController for any panel it is given.
 */
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class LowFrequencyLiftControllerFactory : IResultResolver
    {
        private readonly IFilterController _model;
        private readonly IFilterCatalog _indexToDisplayNameMap;
        private readonly IFilterNotifier _changeLowFrequencyFilterOperation;
        private readonly IUndoHistory _undoHistory;
        public LowFrequencyLiftControllerFactory(IFilterController model, IFilterCatalog indexToDisplayNameMap, IFilterNotifier changeLowFrequencyFilterOperation, IUndoHistory undoHistory)
        {
            _model = model;
            _indexToDisplayNameMap = indexToDisplayNameMap;
            _changeLowFrequencyFilterOperation = changeLowFrequencyFilterOperation;
            _undoHistory = undoHistory;
        }

        /// <summary>
        /// Each call creates a controller that subscribes to panel and model events at once; the
        /// caller owns it and must Dispose it.
        /// </summary>
        public FilterResult Resolve(IFilterPanel filtersViewController)
        {
            return new LowFrequencyLiftController(_model, filtersViewController, _indexToDisplayNameMap, _changeLowFrequencyFilterOperation, _undoHistory);
        }
    }
}
