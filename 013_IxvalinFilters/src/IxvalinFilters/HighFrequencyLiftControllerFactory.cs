/*
 * Holds the model, filter catalog, lift operation and undo history so that Make can build a
 * HighFrequencyLiftController for any panel; the controller's constructor does the null checks.
 */
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    class HighFrequencyLiftControllerFactory : IPanelMaker
    {
        private readonly IFilterCatalog _indexToRdnetDisplayNameMap;
        private readonly IFilterController _model;
        readonly ILifecycle _liftHighFrequencyFiltersOperation;
        private readonly IUndoHistory _undoHistory;

        public HighFrequencyLiftControllerFactory(IFilterController model, IFilterCatalog indexToRdnetDisplayNameMap, ILifecycle liftHighFrequencyFiltersOperation, IUndoHistory undoHistory)
        {
            _model = model;
            _indexToRdnetDisplayNameMap = indexToRdnetDisplayNameMap;
            _liftHighFrequencyFiltersOperation = liftHighFrequencyFiltersOperation;
            _undoHistory = undoHistory;
        }

        /// <summary>
        /// Every call creates a new controller that subscribes to model and panel events at once;
        /// the caller must Dispose it to detach them.
        /// </summary>
        public PanelController Make(IFilterPanel filtersViewController)
        {
            return new HighFrequencyLiftController(_model, filtersViewController, _indexToRdnetDisplayNameMap, _liftHighFrequencyFiltersOperation, _undoHistory);
        }
    }
}
