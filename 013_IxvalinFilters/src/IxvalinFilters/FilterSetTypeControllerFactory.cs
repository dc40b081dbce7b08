/*
 * Holds the selector, undo history and model so that a FilterSetTypeController can be built for
 * whichever panel Build receives; nothing is checked here because the controller's constructor
 * rejects null for every argument.
 */
using BRASATRA.Plugin.UndoHistory;

namespace IxvalinFilters
{
    internal class FilterSetTypeControllerFactory : IViewBuilder
    {
        private readonly IFilterSetSelector _changeFilterSetTypeOperation;
        private readonly IFilterController _model;
        private readonly IUndoHistory _undoHistory;

        public FilterSetTypeControllerFactory(IFilterSetSelector changeFilterSetTypeOperation, IUndoHistory undoHistory, IFilterController model)
        {
            _changeFilterSetTypeOperation = changeFilterSetTypeOperation;
            _undoHistory = undoHistory;
            _model = model;
        }

        /// <summary>
        /// Each call makes a new controller that subscribes to model and panel events at once, so
        /// the caller owns it and must Dispose it.
        /// </summary>
        public PanelView Build(IFilterPanel filtersViewController)
        {
            return new FilterSetTypeController(_model, filtersViewController, _changeFilterSetTypeOperation, _undoHistory);
        }
    }
}
