/*
 * Holds a large set of calculation-related services that are handed in through one constructor,
 * and republishes each one through a get-only property, so code holding the context can reach any
 * of them through it. Beyond storing them, the class does two things. Its constructor writes a
 * static ActiveSession that is shared by every instance. Its Dispose stops, disposes or refreshes
 * a small subset of the held objects in a fixed order. Objects that Dispose does not touch are
 * left as they are, so their lifetimes stay with whoever created them.
 */
using s4sy;
using s4dtg;
using s4dti;
using s4fgi;
using FileBundles;
using s4gco;
using FileDialogs;
using Persistence2;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace Licensing
{
    internal class CalculationContext : IDisposable
    {
        /// <summary>
        /// These four fields have no property. Dispose stops _areaPointsMapper, disposes the
        /// controller and _boxedHandle, and refreshes _panelModelSeries. The constructor does not
        /// check them, so all four must be non-null by the time Dispose runs.
        /// </summary>
        private readonly LevelLineMappingController _levelLineMappingController;
        private readonly AreaPointsMapper _areaPointsMapper;
        /// <summary>
        /// This has the same type as _pageSources. The constructor takes them as separate
        /// parameters, pageSources before panelModelSeries, and the compiler cannot catch the two
        /// being swapped at the call site.
        /// </summary>
        private readonly IObservableSeries<IPanelModel> _panelModelSeries;
        private readonly IBoxedHandle _boxedHandle;
        private ProjectionSwitcher _projectionSwitcher;

        /// <summary>
        /// Exposed as HashCache and ResultStore; like the other readonly fields, they are set once
        /// in the constructor and never replaced.
        /// </summary>
        private readonly IDocumentStore _hashCache;
        private readonly IModelBuilder _resultStore;

        /// <summary>
        /// Static backing store for ActiveSession, shared by all instances and overwritten by every
        /// constructor call, so its value is not tied to any one context's lifetime.
        /// </summary>
        private static IItemSink _activeSession;

        private readonly IBoxedRead _taskQueue;
        /// <summary>
        /// This has the same type as _secondaryDependencies. The constructor takes
        /// secondaryDependencies before dependencyGraph, so arguments passed by position must
        /// follow that order.
        /// </summary>
        private readonly IValueHolder3 _dependencyGraph;
        private readonly IGridVisualizerFactory _gridVisualizerFactory;
        private readonly ISubscriber _valueResolver;
        private readonly IBoundsProvider _expressionCache;
        private readonly IJobQueue _cacheConfiguration;
        private readonly System.Collections.Generic.ICollection<IChartElement> _gridVisualizers;
        /// <summary>
        /// Returned by PageSources and refreshed in Dispose through that property.
        /// </summary>
        private readonly IObservableSeries<IPanelModel> _pageSources;
        private readonly IValueHolder3 _secondaryDependencies;
        private readonly IPlaybackControl _workbookMonitor;
        private readonly DialogService _sheetIndex;
        private readonly IObservableSeries<IVoiceHandle> _formulaParsers;
        private readonly IToggleSource _rangeLocks;
        private readonly IRecordOpener _calculationScheduler;
        private readonly AutoSplayViewFactory _cellMapper;
        private readonly IObservableSeries<IGroupNode2> _valueSources;
        private readonly LevelsViewDock _nameResolver;
        /// <summary>
        /// Disposed in Dispose through LifetimeTracker. It is an IBatchWriter2, which is a
        /// different type from the IBatchWriter held in _numberCache.
        /// </summary>
        private readonly IBatchWriter2 _lifetimeTracker;
        private readonly IPairTracker _changeNotifier;
        private readonly IFadeController _errorHandler;
        private readonly IValueSource _progressReporter;
        private readonly ISessionOpener _undoJournal;
        private readonly IItemCollectionSink _threadPool;
        private readonly IResolverFactory _recalcPolicy;
        private readonly IChannelSource _dirtyTracker;
        private readonly IValueLink _volatileRegistry;
        private readonly ISoundSourceCreator _externalLinks;
        private readonly IPathChecker _arrayEvaluator;
        private readonly IWindowOwner _referenceIndex;
        private readonly IStoppable _diagnosticsLog;
        private readonly ISnapshotFactory _conversionRules;
        private readonly PresetViewFactory _functionLibrary;
        private readonly GainDelayPolarityEditorViewFactory _operatorTable;
        private readonly IResolver3 _typeCoercion;
        private readonly IPlaybackControl2 _stringPool;
        private readonly IConfigLoader _dateSerials;
        private readonly IHandleFactory _numberFormats;
        private readonly IQueryFactory _errorValues;
        private readonly IOperationFactory _blankCells;
        private readonly IGroupState _spillRanges;
        private readonly IInitializable _tableRefs;
        private readonly FileDialogFactory _namedRanges;
        private readonly OpenFileFactoryBase _pivotCache;
        private readonly ISourceFactory _chartLinks;
        private readonly IReleaseFactory _shapeRefs;
        private readonly FolderDialogFactory _protectionRules;
        private readonly ITokenFactory _hiddenRows;
        private readonly IGeometryHolder _filterState;
        private readonly IRouteBuilder _sortState;
        private readonly IRecordReader _mergedRegions;
        private readonly ICommandObjectFactory _arrayFormulas;
        private readonly IStandardQueryFactory _dataValidation;
        private readonly ILocalServer _conditionalFormats;
        private readonly ItemFactory _commentStore;
        private readonly ImageFactory _hyperlinkStore;
        private readonly IReadyState _imageStore;
        private readonly IPayloadFactory _styleCache;
        private readonly IHandleFactoryF _themeColors;
        private readonly IHandleFactoryE _fontCache;
        private readonly IRefreshFactory _borderCache;
        private readonly IValueBinder _fillCache;
        private readonly IBatchWriter _numberCache;
        private readonly IReleaserFactory _dateCache;
        private readonly IQueryRunner _timeZoneInfo;
        private readonly IKeyLookup _localeInfo;
        /// <summary>
        /// File system from System.IO.Abstractions, which lets an in-memory or mocked
        /// implementation stand in for disk access.
        /// </summary>
        private readonly IFileSystem _fileSystem;
        private readonly IWorkItemSource _pathResolver;
        private readonly IPluginRegistry _workbookReader;
        private readonly IBuilderF _workbookWriter;
        private readonly IModalHostControllerFactory _serializerHost;
        private readonly ThemeManager _xmlParts;
        private readonly IBuilderD _relationshipMap;
        private readonly ILookup _contentTypes;
        private readonly IPayloadBuilder _packageReader;
        private readonly GroupViewFactory _sharedStrings;
        private readonly IImportSystemDefinitionsViewFactory _stylesPart;
        private readonly IBuilderB _calcChainPart;
        private readonly ICompletableFactory _metadataPart;
        private readonly IValueProvider _customXml;
        private readonly IEnableable _externalCache;
        private readonly IFinisherFactory _objectRegistry;
        private readonly IFlowFactory _eventBus;
        private readonly IFactory _settingsStore;
        private readonly IPairedProcessor<int> _retryCounts;
        /// <summary>
        /// Field names do not always follow their types, so look a dependency up by its type: Clock
        /// yields an IBundleHasher, and LoggerFactory yields a DataTypeDescriptor.
        /// </summary>
        private readonly IBundleHasher _clock;
        private readonly DataTypeDescriptor _loggerFactory;
        private readonly IMessageSink _metricsSink;
        private readonly IWorker _tracer;
        private readonly IProjectSettings _cancellation;

        /// <summary>
        /// Assigns each parameter to its field without null checks, so a null argument surfaces
        /// only later, when its property is read and used or when Dispose reaches it. The parameter
        /// order differs from the field order, and some parameters share a type (two
        /// IObservableSeries&lt;IPanelModel&gt;, two IValueHolder3). Callers passing arguments by
        /// position must therefore match this list exactly; named arguments avoid silent swaps.
        /// </summary>
        public CalculationContext(IJobQueue cacheConfiguration, LevelsViewDock nameResolver, IRecordOpener calculationScheduler, AutoSplayViewFactory cellMapper,
            System.Collections.Generic.ICollection<IChartElement> gridVisualizers,
            IToggleSource rangeLocks, IResolverFactory recalcPolicy, DialogService sheetIndex,
            IObservableSeries<IGroupNode2> valueSources, IObservableSeries<IVoiceHandle> formulaParsers,
            IObservableSeries<IPanelModel> pageSources, IObservableSeries<IPanelModel> panelModelSeries,
            IPairTracker changeNotifier, IBoxedRead taskQueue, IBoxedHandle boxedHandle,
            IPlaybackControl workbookMonitor, IValueHolder3 secondaryDependencies, IValueHolder3 dependencyGraph, IValueSource progressReporter,
            IFadeController errorHandler, IBatchWriter2 lifetimeTracker, IChannelSource dirtyTracker, IValueLink volatileRegistry,
            IBoundsProvider expressionCache, IGridVisualizerFactory gridVisualizerFactory, LevelLineMappingController levelLineMappingController, AreaPointsMapper areaPointsMapper, ISubscriber valueResolver, ISessionOpener undoJournal,
            IItemCollectionSink threadPool, IItemSink activeSession,
            ISoundSourceCreator externalLinks, IPathChecker arrayEvaluator, IWindowOwner referenceIndex, IStoppable diagnosticsLog,
            ISnapshotFactory conversionRules, PresetViewFactory functionLibrary, GainDelayPolarityEditorViewFactory operatorTable, IResolver3 typeCoercion,
            IPlaybackControl2 stringPool, IConfigLoader dateSerials, IHandleFactory numberFormats,
            IQueryFactory errorValues, IOperationFactory blankCells, ProjectionSwitcher projectionSwitcher, IGroupState spillRanges, IInitializable tableRefs,
            FileDialogFactory namedRanges, OpenFileFactoryBase pivotCache, IModelBuilder resultStore, ISourceFactory chartLinks, IReleaseFactory shapeRefs, FolderDialogFactory protectionRules, ITokenFactory hiddenRows,
            IGeometryHolder filterState, IRouteBuilder sortState, IRecordReader mergedRegions,
            ICommandObjectFactory arrayFormulas, IStandardQueryFactory dataValidation, ILocalServer conditionalFormats, ItemFactory commentStore, ImageFactory hyperlinkStore,
            IReadyState imageStore, IPayloadFactory styleCache, IHandleFactoryF themeColors, IDocumentStore hashCache, IHandleFactoryE fontCache,
            IRefreshFactory borderCache, IValueBinder fillCache, IBatchWriter numberCache, IReleaserFactory dateCache, IQueryRunner timeZoneInfo, IKeyLookup localeInfo, IFileSystem fileSystem, IWorkItemSource pathResolver, IPluginRegistry workbookReader, IBuilderF workbookWriter, IModalHostControllerFactory serializerHost, ThemeManager xmlParts, IBuilderD relationshipMap, ILookup contentTypes, IPayloadBuilder packageReader,
            GroupViewFactory sharedStrings, IImportSystemDefinitionsViewFactory stylesPart, IBuilderB calcChainPart, ICompletableFactory metadataPart,
            IValueProvider customXml, IEnableable externalCache,
            IFinisherFactory objectRegistry, IFlowFactory eventBus,
            IFactory settingsStore, IPairedProcessor<int> retryCounts, IBundleHasher clock,
            DataTypeDescriptor loggerFactory, IMessageSink metricsSink, IWorker tracer, IProjectSettings cancellation)
        {
            // None of the assignments depends on another, so their order has no effect; only the
            // ActiveSession write reaches beyond this instance.
            _resultStore = resultStore;
            _taskQueue = taskQueue;
            _boxedHandle = boxedHandle;
            _dependencyGraph = dependencyGraph;
            _gridVisualizerFactory = gridVisualizerFactory;
            _valueResolver = valueResolver;
            _expressionCache = expressionCache;
            _cacheConfiguration = cacheConfiguration;
            _gridVisualizers = gridVisualizers;
            _externalLinks = externalLinks;
            _arrayEvaluator = arrayEvaluator;
            _levelLineMappingController = levelLineMappingController;
            _areaPointsMapper = areaPointsMapper;
            _projectionSwitcher = projectionSwitcher;
            _clock = clock;
            _hashCache = hashCache;
            _fontCache = fontCache;
            _pageSources = pageSources;
            _panelModelSeries = panelModelSeries;
            _secondaryDependencies = secondaryDependencies;
            _workbookMonitor = workbookMonitor;
            _sheetIndex = sheetIndex;
            _formulaParsers = formulaParsers;
            _rangeLocks = rangeLocks;
            _recalcPolicy = recalcPolicy;
            _valueSources = valueSources;
            _calculationScheduler = calculationScheduler;
            _cellMapper = cellMapper;
            _lifetimeTracker = lifetimeTracker;
            _dirtyTracker = dirtyTracker;
            _volatileRegistry = volatileRegistry;
            _errorHandler = errorHandler;
            _changeNotifier = changeNotifier;
            _progressReporter = progressReporter;
            _nameResolver = nameResolver;
            _undoJournal = undoJournal;
            _threadPool = threadPool;
            // This goes through the static property's private setter, so the value becomes visible
            // to every CalculationContext. Example: building context A with session s1 and then
            // context B with s2 makes CalculationContext.ActiveSession return s2, including for
            // code that holds A.
            ActiveSession = activeSession;
            _referenceIndex = referenceIndex;
            _diagnosticsLog = diagnosticsLog;
            _conversionRules = conversionRules;
            _functionLibrary = functionLibrary;
            _operatorTable = operatorTable;
            _typeCoercion = typeCoercion;
            _stringPool = stringPool;
            _dateSerials = dateSerials;
            _numberFormats = numberFormats;
            _errorValues = errorValues;
            _blankCells = blankCells;
            _spillRanges = spillRanges;
            _tableRefs = tableRefs;
            _namedRanges = namedRanges;
            _pivotCache = pivotCache;
            _chartLinks = chartLinks;
            _shapeRefs = shapeRefs;
            _protectionRules = protectionRules;
            _hiddenRows = hiddenRows;
            _filterState = filterState;
            _sortState = sortState;
            _mergedRegions = mergedRegions;
            _arrayFormulas = arrayFormulas;
            _dataValidation = dataValidation;
            _conditionalFormats = conditionalFormats;
            _commentStore = commentStore;
            _hyperlinkStore = hyperlinkStore;
            _imageStore = imageStore;
            _styleCache = styleCache;
            _themeColors = themeColors;
            _borderCache = borderCache;
            _fillCache = fillCache;
            _numberCache = numberCache;
            _dateCache = dateCache;
            _timeZoneInfo = timeZoneInfo;
            _localeInfo = localeInfo;
            _fileSystem = fileSystem;
            _pathResolver = pathResolver;
            _workbookReader = workbookReader;
            _workbookWriter = workbookWriter;
            _serializerHost = serializerHost;
            _xmlParts = xmlParts;
            _relationshipMap = relationshipMap;
            _contentTypes = contentTypes;
            _packageReader = packageReader;
            _sharedStrings = sharedStrings;
            _stylesPart = stylesPart;
            _calcChainPart = calcChainPart;
            _metadataPart = metadataPart;
            _customXml = customXml;
            _externalCache = externalCache;
            _objectRegistry = objectRegistry;
            _eventBus = eventBus;
            _settingsStore = settingsStore;
            _retryCounts = retryCounts;
            _loggerFactory = loggerFactory;
            _metricsSink = metricsSink;
            _tracer = tracer;
            _cancellation = cancellation;
        }

        /// <summary>
        /// Each property returns its field directly with no extra logic, so the value seen is
        /// exactly what the constructor received, null included.
        /// </summary>
        public IDocumentStore HashCache => _hashCache;
        public IModelBuilder ResultStore => _resultStore;
        /// <summary>
        /// Static, and readable without an instance. Only the constructor sets it, and Dispose
        /// leaves it unchanged, so it can still return the session of a context that has been
        /// disposed.
        /// </summary>
        public static IItemSink ActiveSession { get => _activeSession; private set => _activeSession = value; }
        public IBoxedRead TaskQueue => _taskQueue;
        public IValueHolder3 DependencyGraph => _dependencyGraph;
        public IGridVisualizerFactory GridVisualizerFactory => _gridVisualizerFactory;
        public ISubscriber ValueResolver => _valueResolver;
        public IBoundsProvider ExpressionCache => _expressionCache;
        public IJobQueue CacheConfiguration => _cacheConfiguration;
        /// <summary>
        /// Returns the same collection object the constructor received. Additions or removals
        /// through this property therefore change the context's own collection, unless that
        /// collection reports IsReadOnly.
        /// </summary>
        public ICollection<IChartElement> GridVisualizers => _gridVisualizers;
        public IObservableSeries<IPanelModel> PageSources => _pageSources;
        public IValueHolder3 SecondaryDependencies => _secondaryDependencies;
        public IPlaybackControl WorkbookMonitor => _workbookMonitor;
        public DialogService SheetIndex => _sheetIndex;
        public IObservableSeries<IVoiceHandle> FormulaParsers => _formulaParsers;
        public IToggleSource RangeLocks => _rangeLocks;
        public IRecordOpener CalculationScheduler => _calculationScheduler;
        public AutoSplayViewFactory CellMapper => _cellMapper;
        public IObservableSeries<IGroupNode2> ValueSources => _valueSources;
        public LevelsViewDock NameResolver => _nameResolver;
        public IBatchWriter2 LifetimeTracker => _lifetimeTracker;
        /// <summary>
        /// After Dispose, this property still returns the same notifier, now disposed; nothing
        /// clears the field.
        /// </summary>
        public IPairTracker ChangeNotifier => _changeNotifier;
        public IFadeController ErrorHandler=> _errorHandler;
        public IValueSource ProgressReporter => _progressReporter;
        public ISessionOpener UndoJournal => _undoJournal;
        public IItemCollectionSink ThreadPool => _threadPool;
        public IResolverFactory RecalcPolicy => _recalcPolicy;
        public IChannelSource DirtyTracker => _dirtyTracker;
        public IValueLink VolatileRegistry => _volatileRegistry;
        public ISoundSourceCreator ExternalLinks => _externalLinks;
        public IPathChecker ArrayEvaluator => _arrayEvaluator;
        public IWindowOwner ReferenceIndex => _referenceIndex;
        public IStoppable DiagnosticsLog => _diagnosticsLog;
        public ISnapshotFactory ConversionRules => _conversionRules;
        public PresetViewFactory FunctionLibrary => _functionLibrary;
        public GainDelayPolarityEditorViewFactory OperatorTable => _operatorTable;
        public IResolver3 TypeCoercion => _typeCoercion;
        public IPlaybackControl2 StringPool => _stringPool;
        public IConfigLoader DateSerials => _dateSerials;
        public IHandleFactory NumberFormats => _numberFormats;
        public IQueryFactory ErrorValues => _errorValues;
        public IOperationFactory BlankCells => _blankCells;
        public IGroupState SpillRanges => _spillRanges;
        public IInitializable TableRefs => _tableRefs;
        public FileDialogFactory NamedRanges => _namedRanges;
        public OpenFileFactoryBase PivotCache => _pivotCache;
        public ISourceFactory ChartLinks => _chartLinks;
        public IReleaseFactory ShapeRefs => _shapeRefs;
        public FolderDialogFactory ProtectionRules => _protectionRules;
        public ITokenFactory HiddenRows => _hiddenRows;
        public IGeometryHolder FilterState => _filterState;
        public IRouteBuilder SortState => _sortState;
        public IRecordReader MergedRegions => _mergedRegions;
        public ICommandObjectFactory ArrayFormulas => _arrayFormulas;
        public IStandardQueryFactory DataValidation => _dataValidation;
        public ILocalServer ConditionalFormats => _conditionalFormats;
        public ItemFactory CommentStore => _commentStore;
        public ImageFactory HyperlinkStore => _hyperlinkStore;
        public IReadyState ImageStore => _imageStore;
        public IPayloadFactory StyleCache => _styleCache;
        public IHandleFactoryF ThemeColors => _themeColors;
        public IHandleFactoryE FontCache => _fontCache;
        public IRefreshFactory BorderCache => _borderCache;
        public IValueBinder FillCache => _fillCache;
        public IBatchWriter NumberCache => _numberCache;
        public IReleaserFactory DateCache => _dateCache;
        public IQueryRunner TimeZoneInfo => _timeZoneInfo;
        public IKeyLookup LocaleInfo => _localeInfo;
        public IFileSystem FileSystem => _fileSystem;
        public IWorkItemSource PathResolver => _pathResolver;
        public IPluginRegistry WorkbookReader => _workbookReader;
        public IBuilderF WorkbookWriter => _workbookWriter;
        public IModalHostControllerFactory SerializerHost => _serializerHost;
        public ThemeManager XmlParts => _xmlParts;
        public IBuilderD RelationshipMap => _relationshipMap;
        public ILookup ContentTypes => _contentTypes;
        public IPayloadBuilder PackageReader => _packageReader;
        public GroupViewFactory SharedStrings => _sharedStrings;
        public IImportSystemDefinitionsViewFactory StylesPart => _stylesPart;
        public IBuilderB CalcChainPart => _calcChainPart;
        public ICompletableFactory MetadataPart => _metadataPart;
        public IValueProvider CustomXml => _customXml;
        public IEnableable ExternalCache => _externalCache;
        public IFinisherFactory ObjectRegistry => _objectRegistry;
        public IFlowFactory EventBus => _eventBus;
        public IFactory SettingsStore => _settingsStore;
        public IPairedProcessor<int> RetryCounts => _retryCounts;
        public IBundleHasher Clock => _clock;
        public DataTypeDescriptor LoggerFactory => _loggerFactory;
        public IMessageSink MetricsSink => _metricsSink;
        public IWorker Tracer => _tracer;
        public IProjectSettings Cancellation => _cancellation;

        #region IDisposable members

    #pragma warning disable 1591
        /// <summary>
        /// Runs in a fixed order: stop the area mapper, dispose four objects, then refresh the two
        /// IPanelModel series. There is no try/finally, so an exception from any step skips every
        /// later step. No flag records that disposal has happened, so a second call repeats every
        /// step. Dependencies not named here are neither stopped nor disposed by this context.
        /// </summary>
        public void Dispose()
        {
            // Stop is the only call made on the mapper here; it is not disposed.
            _areaPointsMapper.Stop();

            // The property returns _lifetimeTracker itself, so this is the same call as disposing
            // the field directly.
            LifetimeTracker.Dispose();
            _levelLineMappingController.Dispose();
            ChangeNotifier.Dispose();
            _boxedHandle.Dispose();
            // The two refreshes run after the four disposals above, so any work Refresh does
            // happens once those objects are already disposed.
            PageSources.Refresh();
            // Held separately from PageSources, so if the constructor was given one object for
            // both, that object is refreshed twice.
            _panelModelSeries.Refresh();
        }
    #pragma warning restore 1591

        #endregion
    }
}
