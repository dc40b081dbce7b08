/*
 * Builds and hands out this plugin's filter object graph once the host has injected the models it
 * needs. InjectModel stores each model by the interfaces it implements, and as soon as the system
 * definition data, output channels, output filter access and undo history are all present it runs
 * Init. Init builds one shared FilterSetModel and wires it into the channel synchronizer, the
 * filter operations and the controller factories. GetModel wraps that same model and its
 * operations in a persistence adapter, and CreateController returns the built controller. Both
 * throw until Init has run.
 */
using System;
using System.Linq;
using BRASATRA.Plugin;
using BRASATRA.Plugin.Persistence;
using BRASATRA.Plugin.SystemDefinitionFilterData;
using BRASATRA.Plugin.UndoHistory;
using BRASATRA.Plugin.VirtualDSP.OutputFilters;
using IxvalinFilters;

namespace IXVALIN.Filters
{
    public class IxvalinFiltersPluginInstance : IDisposable, IPluginInstance
    {
        private ISystemDefinitionFilterData _systemDefinitionFilterData;
        private IOutputChannelsAccess _outputChannelsAccess;
        private IOutputFilterAccess _outputFilterAccess;
        private IUndoHistory _undoHistory;
        private FiltersController _controller;
        private ChannelInfoSynchronizer _channelInfoSynchronizer;
        private IFilterController _model;
        private IFilterSetSelector _changeFilterSetTypeOperation;
        private IFilterBinder _changeHighFrequencyFilterOperation;
        private IFilterNotifier _changeLowFrequencyFilterOperation;
        /// <summary>
        /// Created once per instance, so every rebuild in Init reuses the same converter for both
        /// the displayed filters and the DSP set operation.
        /// </summary>
        private readonly IFilterLookup _filterConverter = new FilterNameConverter();

        /// <summary>
        /// Does nothing if Init never ran, because the synchronizer is created
        /// there.
        /// </summary>
        public void Dispose()
        {
            if (_channelInfoSynchronizer != null)
            {
                _channelInfoSynchronizer.Dispose();
            }
        }

        /// <summary>
        /// The checks are independent rather than else-if because one injected object may implement
        /// several of these interfaces. Injecting another object of the same interface replaces the
        /// earlier one.
        /// </summary>
        public void InjectModel<T>(T model) where T : class
        {
            if (model is ISystemDefinitionFilterData)
            {
                _systemDefinitionFilterData = model as ISystemDefinitionFilterData;
            }
            if (model is IOutputChannelsAccess)
            {
                _outputChannelsAccess = model as IOutputChannelsAccess;
            }
            if (model is IOutputFilterAccess)
            {
                _outputFilterAccess = model as IOutputFilterAccess;
            }
            if (model is IUndoHistory)
            {
                _undoHistory = model as IUndoHistory;
            }

            // Once all four models are set, every later injection runs this block again and
            // rebuilds the whole graph. The old synchronizer is disposed first so it stops
            // handling ChannelInfosChanged; otherwise the old and new synchronizers would both
            // resize the model.
            if ((_systemDefinitionFilterData != null) && 
                (_outputChannelsAccess != null) &&
                (_outputFilterAccess != null) && 
                (_undoHistory != null))
            {
                if (_channelInfoSynchronizer != null)
                {
                    _channelInfoSynchronizer.Dispose();
                }
                Init();
            }
        }

        public T GetModel<T>() where T : class
        {
            // The check compares exact types, so any T other than IPersistentData itself throws,
            // including interfaces related to it.
            if (typeof(T) != typeof(IPersistentData))
            {
                throw new NotSupportedException(string.Format("This plugin provides no external model of type {0}!", typeof(T)));
            }

            if (_controller == null)
            {
                throw new InvalidOperationException(GetControllerInitErrorMessage<T>());
            }

            // A new adapter is built on each call, but every adapter shares the same _model and
            // operations, so restoring through one of them changes the live state.
            return new PersistentFilterData(_model, _changeFilterSetTypeOperation,
                _changeHighFrequencyFilterOperation, _changeLowFrequencyFilterOperation) as T;
        }

        public T GetOperation<T>() where T : class
        {
            throw new NotSupportedException("This plugin provides no operations!");
        }

        public T CreateGui<T>() where T : class
        {
            throw new NotSupportedException("This plugin provides no external gui!");
        }

        public T CreateController<T>() where T : class
        {
            // The `as` cast returns null rather than throwing when the controller does not
            // implement the requested T.
            if (_controller == null)
            {
                throw new InvalidOperationException(GetControllerInitErrorMessage<T>());
            }
            return _controller as T;
        }

        /// <summary>
        /// The order matters because later objects take earlier ones as constructor arguments. The
        /// synchronizer's constructor immediately reads _model and pushes filters through
        /// setFilterOperation, so both must exist before it. _controller is assigned last, so the
        /// null checks in GetModel and CreateController pass only after the whole graph is built.
        /// </summary>
        private void Init()
        {
            IFilterSource filtersDisplayed = new AvailableDisplayFilters(_systemDefinitionFilterData, _filterConverter);
            IFilterCatalog indexToRdnetDisplayNameMap = new FilterIndexMaps(filtersDisplayed);
            IFilterUpdater setFilterOperation = new OutputFilterSetOperation(_filterConverter, _systemDefinitionFilterData, _outputFilterAccess);
            // The model starts with the name of the last Rdnet display filter. Last() throws if
            // the system definition yields no Rdnet filters, which makes Init fail.
            _model = new FilterSetModel(filtersDisplayed.RdnetFilters.Last().Name);
            // The constructor at once checks the channel layout and resizes the model to the
            // current channel count, and it can throw there.
            _channelInfoSynchronizer = new ChannelInfoSynchronizer(_outputChannelsAccess, filtersDisplayed, setFilterOperation, _model);
            _changeFilterSetTypeOperation = new ChangeFilterSetTypeOperation(filtersDisplayed, indexToRdnetDisplayNameMap, _model, setFilterOperation);
            IViewBuilder filterSetTypeControllerFactory = new FilterSetTypeControllerFactory(_changeFilterSetTypeOperation, _undoHistory, _model);
            _changeHighFrequencyFilterOperation = new HighFrequencyFilterOperation(indexToRdnetDisplayNameMap, _model, setFilterOperation);
            IFilterCreator filterPresenterFactory = new FilterPresenterFactory(filtersDisplayed, FilterViewFactory.Instance,
                _changeHighFrequencyFilterOperation, _undoHistory);
            _changeLowFrequencyFilterOperation = new LowFrequencyFilterOperation(_model, setFilterOperation);
            ISessionFactory lowFrequencyFilterControllerFactory = new LowFrequencyFilterControllerFactory(filtersDisplayed, FilterViewFactory.Instance,
                _changeLowFrequencyFilterOperation, _undoHistory);
            var lowFrequencyLiftControllerFactory = new LowFrequencyLiftControllerFactory(_model, indexToRdnetDisplayNameMap,
                _changeLowFrequencyFilterOperation, _undoHistory);
            ILifecycle liftCounterOperation = new LiftCounterOperation(indexToRdnetDisplayNameMap, _model, setFilterOperation);
            var highFrequencyLiftControllerFactory = new HighFrequencyLiftControllerFactory(_model, indexToRdnetDisplayNameMap,
                liftCounterOperation, _undoHistory);

            _controller = new FiltersController(FiltersFactory.Instance, filterSetTypeControllerFactory, filterPresenterFactory,
                    lowFrequencyFilterControllerFactory, _model, lowFrequencyLiftControllerFactory, highFrequencyLiftControllerFactory);
        }

        /// <summary>
        /// Each of the three checked fields adds a fixed label when it is null; the undo history is
        /// not checked here. For example, if only _outputFilterAccess is missing, the message ends
        /// with "IOutputFilterAccess", and if none of the three is missing, the list part is empty.
        /// </summary>
        private string GetControllerInitErrorMessage<T>() where T : class
        {
            var missingModels1 = "";
            if (_systemDefinitionFilterData == null)
            {
                missingModels1 = "ISystemDefinitionFilterData, ";
            }

            var missingModels2 = "";
            if (_outputChannelsAccess == null)
            {
                missingModels2 = "ILineArrayMechanics, ";
            }

            var missingModels3 = "";
            if (_outputFilterAccess == null)
            {
                missingModels3 = "IOutputFilterAccess";
            }

            return "Controller cannot be created because not all models were injected first! The following models were not injected: " + missingModels1 + missingModels2 + missingModels3;
        }
    }
}
