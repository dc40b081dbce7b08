/*
 * Builds and owns the Castle Windsor container that wires the application's objects together. The
 * constructor stores the collaborators the caller supplies and creates an empty container that can
 * resolve collections. RegisterAll fills the container in a fixed sequence: it runs the static
 * BeforeRegister hook, scans this assembly for classes marked as exports, registers the caller's
 * objects, and then registers each area, some through installer classes, before running the
 * AfterRegister hook. Many interfaces have several registrations, so named components (the
 * ComponentKeys constants) and overrides keyed by type or by constructor-parameter name decide
 * which one each consumer gets. ResolveRoot runs RegisterAll and then builds the graph from the
 * container.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using Licensing;
namespace AudioCoverage
{
    /// <summary>
    /// IDisposable here covers only the container: Dispose does not touch the caller-supplied
    /// objects held in the fields below.
    /// </summary>
    class WindsorAppContainer : System.IDisposable
    {
        /// <summary>
        /// Every field except container holds either an object passed to the constructor or one of
        /// the two holders created there. Each is read in only one place: RegisterInstances,
        /// RegisterValueHolders, RegisterProviders, or the IRefresherFactory registration inside
        /// RegisterAll. The class never calls any of them itself.
        /// </summary>
        private readonly IPageModel pageModel;
        private readonly IViewPortOwner viewPort;
        private readonly IValueHolder3 secondaryHolder;
        private readonly IValueHolder3 secondDependencyHolder;
        private readonly IValueHolder3 firstDependencyHolder;
        private readonly s4fgi.GuiFactory guiFactory;
        private readonly IValueHolder3 loggerHolder;
        /// <summary>
        /// The container is created in the constructor, so it exists before RegisterAll runs, and
        /// Dispose is valid even if nothing was registered.
        /// </summary>
        private readonly WindsorContainer container;
        private readonly ChangeNotifyingFlag changeFlag;
        private readonly IDocumentState documentState;
        private readonly Persistence2.IWorker projectServices;
        private readonly IValueHolder3 parentHolder;
        private readonly System.Action refreshAction;
        private readonly s4dti.ThemeManager themeManager;
        private readonly ToolStripStatusLabel statusLabel;
        private readonly IProjectSettings projectSettings;
        private readonly IJobQueue jobQueue;
        private readonly s4sy.ILocalServer localServer;
        private readonly IValueHolder valueHolder;
        private readonly s4sy.IStandardQueryFactory queryFactory;
        private readonly IScopeHandle scopeHandle;
        private readonly IDocumentStore documentStore;
        private readonly IChangeNotifier changeNotifier;
        private readonly IController controller;
        /// <summary>
        /// The hooks are static, so one assignment affects every instance that reaches RegisterAll
        /// afterwards. It does not affect an instance whose registration has already run.
        /// </summary>
        private static System.Action<WindsorContainer> beforeRegister;
        private static System.Action<WindsorContainer> afterRegister;
        /// <summary>
        /// Arguments are stored as given, without checks. The container gets no registrations here;
        /// the only change is the collection sub-resolver, which must be in place before any
        /// component is resolved.
        /// </summary>
        public WindsorAppContainer(s4fgi.GuiFactory guiFactory, s4dti.ThemeManager themeManager, IDocumentState documentState, Persistence2.IWorker projectServices, ChangeNotifyingFlag changeFlag, IValueHolder3 parentHolder, IValueHolder3 secondaryHolder, IValueHolder3 loggerHolder, IViewPortOwner viewPort, IPageModel pageModel, ToolStripStatusLabel statusLabel, System.Action refreshAction, IController controller, IJobQueue jobQueue, IProjectSettings projectSettings, s4sy.ILocalServer localServer, IValueHolder valueHolder, s4sy.IStandardQueryFactory queryFactory, IScopeHandle scopeHandle, IDocumentStore documentStore, IChangeNotifier changeNotifier)
        {
            this.guiFactory = guiFactory;
            this.themeManager = themeManager;
            this.documentState = documentState;
            this.projectServices = projectServices;
            this.changeFlag = changeFlag;
            this.parentHolder = parentHolder;
            this.secondaryHolder = secondaryHolder;
            this.loggerHolder = loggerHolder;
            this.viewPort = viewPort;
            this.pageModel = pageModel;
            this.statusLabel = statusLabel;
            this.refreshAction = refreshAction;
            this.controller = controller;
            this.jobQueue = jobQueue;
            this.projectSettings = projectSettings;
            this.localServer = localServer;
            this.valueHolder = valueHolder;
            this.queryFactory = queryFactory;
            this.scopeHandle = scopeHandle;
            this.documentStore = documentStore;
            this.changeNotifier = changeNotifier;
            // These two holders are created here instead of being supplied by the caller.
            // RegisterValueHolders registers them under FirstDependencyKey and
            // SecondDependencyKey. In this file, only the second and third IValueHolder3
            // parameters of AudienceAreaVisualFactory are bound to them.
            firstDependencyHolder = new ObservableValue();
            secondDependencyHolder = new ObservableValue();
            container = new WindsorContainer();
            // With CollectionResolver, a dependency on IEnumerable<T>, T[] or IList<T> receives
            // every component registered for T. The true argument allows empty collections: a
            // collection dependency with no registrations gets an empty sequence instead of
            // failing to resolve.
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel, true));
        }
        /// <summary>
        /// A BeforeRegister action receives the empty container ahead of any registration in
        /// RegisterAll. Windsor treats the first registration of a service as that service's
        /// default. So anything the action registers takes precedence over later registrations of
        /// the same service that no override names.
        /// </summary>
        internal static System.Action<WindsorContainer> BeforeRegister
        {
            get
            {
                return beforeRegister;
            }
            set
            {
                beforeRegister = value;
            }
        }
        /// <summary>
        /// An AfterRegister action receives the container once every registration in RegisterAll is
        /// done. A plain registration added here comes after the ones above, so it does not become
        /// the default for a service that is already registered.
        /// </summary>
        internal static System.Action<WindsorContainer> AfterRegister
        {
            get
            {
                return afterRegister;
            }
            set
            {
                afterRegister = value;
            }
        }
        public void Dispose()
        {
            // Disposing the Windsor container ends its life, along with the components it tracks.
            // The container is not usable after this call.
            container.Dispose();
        }
        /// <summary>
        /// RegisterAll runs inside each call, so ResolveRoot is called once per instance. A second
        /// call would register the same component names again, and Windsor rejects that.
        /// </summary>
        public CalculationContext ResolveRoot()
        {
            // Registration must be complete before the first Resolve, because resolving a
            // singleton fixes which components its dependencies received.
            RegisterAll();
            // The area registry is made first, so it is the first listener of the zone registry and of each zone.
            container.Resolve<IFeatureFactory>();
            // CalculationContext is resolved after the area registry, so the registry's
            // subscriptions already exist when the context and its dependencies are built.
            return container.Resolve<CalculationContext>();
        }
        /// <summary>
        /// This returns the live container rather than a copy. Whatever a caller registers or
        /// resolves through it joins the same graph that ResolveRoot uses.
        /// </summary>
        public IWindsorContainer GetContainer()
        {
            return container;
        }
        /// <summary>
        /// The order of the calls below matters only where a service has several unnamed
        /// registrations, because Windsor's first registration becomes the default. Named lookups
        /// in DependsOn overrides are resolved when a component is built. That lets a registration
        /// refer to a name that is registered further down, such as the value holders in
        /// RegisterValueHolders near the end.
        /// </summary>
        internal void RegisterAll()
        {
            // The hook runs first, so its registrations precede even the plugin-export scan.
            InvokeBeforeRegister();
            // Plugin exports are registered before everything else in this method. For any
            // interface they implement, they therefore become the default over the explicit
            // registrations that follow.
            RegisterPluginExports();
            // The selection components come next. This makes LockableSelection and
            // FilteredSourceSet the first IValueHolder3 and IObservableSeries<IGroupNode2>
            // registrations in this method.
            RegisterSelection();
            RegisterInstances();
            // CalculationContext's overrides name components that are registered later in this
            // sequence. That works because those names are looked up only when the context is
            // resolved.
            RegisterCalculationContext();
            // Scans this assembly, including internal classes, for types that carry
            // System.ComponentModel.Composition's ExportAttribute. Each match is registered as a
            // singleton for every interface it implements. GetCustomAttributes(false) counts only
            // attributes declared on the type itself. A class that only inherits from an exported
            // base is therefore not picked up.
            container.Register(Classes.FromThisAssembly().IncludeNonPublicTypes().Where(type => type.GetCustomAttributes(false).Any(attribute => attribute is ExportAttribute)).WithServiceAllInterfaces().LifestyleSingleton());
            // The libraries whose exported classes were scanned here (messages, sources, file formats,
            // GUI modules) build into this one assembly, so the scan above registers them all; a second
            // scan of the same assembly would register the same components twice.
            ContainerExtensions.RegisterSingleton<s4vd.ISchemaRepository, ArmoniaClient.SchemaRepository>(container);
            ContainerExtensions.RegisterSingleton<ArmoniaClient.IHostProvider, ArmoniaClient.ArmoniaClientFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.InputViewFactory, s4fgwi.WinFormsInputViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IResultViewFactory, s4fgwi.WinFormsResultViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IProgressViewFactory, s4fgwi.WinFormsProgressViewFactory>(container);
            // The installers called from here and below get the same container. Their
            // registrations fall into the sequence at the point of the call, which matters for
            // which registration becomes a service's default.
            MiscInstaller.RegisterMiscServices(container);
            RegisterUnits();
            RegisterSelectionServices();
            RegisterObjectGetters();
            RegisterEditingComponents();
            RegisterCacheComponents();
            RegisterServices();
            RegisterRepositories();
            RegisterVisuals();
            RegisterDraggedSelection();
            RegisterLabelers();
            RegisterGuiFramework();
            RegisterDirectSoundController();
            RegisterImageServices();
            RegisterCalculationServices();
            RegisterProviders();
            RegisterCoreServices();
            RegisterReportServices();
            RegisterCryptoServices();
            RegisterSideViewCoverageAreas();
            RegisterUiServices();
            RegisterGllServices();
            RegisterBuilders();
            DataInstaller.Install(container);
            // These calculator factories are plain singletons with no overrides, so their
            // constructor dependencies go to each service's default registration.
            ContainerExtensions.RegisterSingleton<s4sisigui.ISourceEditor, s4sisiguwi.SourceEditor>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IMapColorCalculatorFactory, s4sisigui.MapColorCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IMapPositionCalculatorFactory, s4sisigui.MapPositionCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.INodeCalculatorFactory, s4sisigui.NodeCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.ISplineCalculatorFactory, s4sisigui.SplineCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.ILoadCalculatorFactory, s4sisigui.LoadCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IIntersectionStateCalculatorFactory, s4sisigui.IntersectionStateCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IIntersectionCalculatorFactory, s4sisigui.IntersectionCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IMapCalculatorFactory, s4sisigui.MapCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.IPassedCalculatorFactory, s4sisigui.PassedCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.MarginCalculatorFactory, s4sisigui.MarginCalculatorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4sisigui.SplineSolverFactory, s4sisigui.SplineSolverFactory>(container);
            RegisterSelectionLock();
            // Two IDrawingFactory components are registered under different names. Both bind their
            // IValueHolder3 dependency to the caller's parentHolder (ParentLoggerKey).
            // RegisterRecordOpener later hands one to each of ZoneAreasControllerFactory's two
            // IDrawingFactory parameters.
            container.Register(Component.For<IDrawingFactory>().ImplementedBy<DefaultControllerFactory>().Named(ComponentKeys.HandlerKey).DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
            container.Register(Component.For<IDrawingFactory>().ImplementedBy<PolarControllerFactory>().Named(ComponentKeys.FilterKey).DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
            RegisterRecordOpener();
            ContainerExtensions.RegisterSingleton<ISessionController, AudienceZoneEditor>(container);
            // No lifestyle is set, so Windsor's default lifestyle, singleton, applies. OnValue
            // fills the factory's System.Action dependency with the refreshAction passed to the
            // constructor, not with a container component.
            container.Register(Component.For<IRefresherFactory>().ImplementedBy<ActionAreaControllerFactory>().DependsOn(Dependency.OnValue<System.Action>(refreshAction)));
            ContainerExtensions.RegisterSingleton<ISourceFactory2, MappingPointsDataObjectFactory2>(container);
            // The IValidity bound here is AlwaysEnabledSimulationSettings under ObserverKey, not
            // SimulationSettingsFromMapping under ValidationKey. RegisterDirectSoundController
            // binds DirectSoundController the same way.
            container.Register(Component.For<IPairTracker>().ImplementedBy<ReceiverSpectraCalculation>().DependsOn(Dependency.OnComponent(typeof(IValidity), ComponentKeys.ObserverKey)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<s4fgi.AutoSplayViewFactory, s4fgwi.WinFormsAutoSplayViewFactory>(container);
            ContainerExtensions.RegisterSingleton<IReferenceResolver, DefinitionResolver>(container);
            ContainerExtensions.RegisterSingleton<ISoundSourceCreator, LicensedSoundSourceFactory>(container);
            ContainerExtensions.RegisterSingleton<ITransactionFactory, SourceRendererFactory>(container);
            ContainerExtensions.RegisterSingleton<ISessionFactory, SourceEditorFactory>(container);
            ContainerExtensions.RegisterSingleton<IPathChecker, LicenseValidator>(container);
            ContainerExtensions.RegisterSingleton<IPathResolver, LicenseDataAccessor>(container);
            container.Register(Component.For<IScopeBuilderAlt>().ImplementedBy<Box2DCaseVisuFactory>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
            container.Register(Component.For<IScopeBuilder>().ImplementedBy<BoxVisualFactory>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
            // Consumers receive System.IO.Abstractions' IFileSystem interface backed by the real
            // FileSystem, rather than calling System.IO directly.
            ContainerExtensions.RegisterSingleton<System.IO.Abstractions.IFileSystem, System.IO.Abstractions.FileSystem>(container);
            ContainerExtensions.RegisterSingleton<Validation.TempDirectoryProvider, Validation.TempDirectoryProvider>(container);
            ContainerExtensions.RegisterSingleton<Validation.IValidator, Validation.Validator>(container);
            // SelectedSourceFinder reads ProjectSelectionService (ServiceLocatorKey), not the
            // default LockableSelection.
            container.Register(Component.For<IPickable>().ImplementedBy<SelectedSourceFinder>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ServiceLocatorKey)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<ISelectable, SourceTypeFilter>(container);
            ContainerExtensions.RegisterSingleton<IRefreshable, LogoPanelUpdater>(container);
            ContainerExtensions.RegisterSingleton<BRASATRA.Cryptography.IDeprecatedDigitalSigning, BRASATRA.Cryptography.DeprecatedDigitalSigning>(container);
            // GetConstructorParameterName is called with the target type, constructor index and
            // occurrence index; here it yields the first IObservableSeries<IGroupNode2> parameter
            // of the first constructor, which is bound to the NodeRegistry registered under
            // GenericConfigKey instead of the default FilteredSourceSet.
            // The area registry follows the areas of every zone through the zone registry (made first, in ResolveRoot),
            // so it knows an inserted area or zone before the other listeners (the Object properties' area controllers,
            // the side view's visuals) ask for its features; the default series of areas follows the selection.
            container.Register(Component.For<IObservableSeries<IEditableItem>>().ImplementedBy<FlattenedCollection>().Named(ComponentKeys.ComposerKey).DependsOn(Dependency.OnComponent(typeof(IObservableSeries<IGroupNode2>), ComponentKeys.GenericConfigKey)).LifestyleSingleton());
            // As a singleton, the AudienceAreaRegistry created by the early Resolve in ResolveRoot
            // is the same object later consumers of IFeatureFactory receive. Its series is the
            // ComposerKey FlattenedCollection, which in turn reads the GenericConfigKey
            // NodeRegistry.
            container.Register(Component.For<IFeatureFactory>().ImplementedBy<AudienceAreaRegistry>().DependsOn(Dependency.OnComponent(typeof(IObservableSeries<IEditableItem>), ComponentKeys.ComposerKey)).LifestyleSingleton());
            // The parameter name is looked up on AudienceAreasFactory's first constructor when
            // this line runs. A constructor with no IObservableSeries<IGroupNode2> parameter would
            // make registration depend on whatever GetConstructorParameterName returns in that
            // case.
            container.Register(Component.For<IAudienceAreasProvider>().ImplementedBy<AudienceAreasFactory>().DependsOn(Dependency.OnComponent(ContainerExtensions.GetConstructorParameterName<IObservableSeries<IGroupNode2>>(typeof(AudienceAreasFactory), 0, 0), ComponentKeys.GenericConfigKey)).LifestyleSingleton());
            // The value holders come last. By then LockableSelection has already been registered
            // as the first IValueHolder3, so these named instances serve only the dependencies
            // that name them.
            RegisterValueHolders();
            // The after-hook sees the complete set of registrations, including the value holders.
            InvokeAfterRegister();
        }
        private void RegisterBuilders()
        {
            // Both components are registered for the same service in one call, and the decorator
            // is listed first, so it is the default. When the decorator asks for the same IBuilder
            // service, Windsor skips the decorator itself and supplies the next registration,
            // ElementBuilder. Consumers therefore get ElementBuilder wrapped in the decorator.
            // RootBuilder is wrapped the same way on the next line.
            container.Register(Component.For<IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock>>().ImplementedBy<BuilderDecorator<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock>>().LifestyleSingleton(), Component.For<IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock>>().ImplementedBy<ElementBuilder>().LifestyleSingleton());
            container.Register(Component.For<IBuilder<IEditableDocument, SystemItemBase, s4sogll.EngineHandle>>().ImplementedBy<BuilderDecorator<IEditableDocument, SystemItemBase, s4sogll.EngineHandle>>().LifestyleSingleton(), Component.For<IBuilder<IEditableDocument, SystemItemBase, s4sogll.EngineHandle>>().ImplementedBy<RootBuilder>().LifestyleSingleton());
        }
        private void RegisterGllServices()
        {
            ContainerExtensions.RegisterSingleton<s4sogll.IGllReader, s4sogll.GllReader>(container);
            ContainerExtensions.RegisterSingleton<s4sogll.IGllSourceFactory, s4sogll.GllSourceFactory>(container);
        }
        private void RegisterCryptoServices()
        {
            ContainerExtensions.RegisterSingleton<Signing.IHasher, Signing.Sha512Hasher>(container);
            ContainerExtensions.RegisterSingleton<Signing.IPayloadComposer, Signing.PayloadComposer>(container);
            ContainerExtensions.RegisterSingleton<BRASATRA.Cryptography.IDigitalSigning, BRASATRA.Cryptography.DigitalSigningNg>(container);
        }
        private void RegisterReportServices()
        {
            ContainerExtensions.RegisterSingleton<s4rep.ReportSectionFactory, s4rep.DefaultReportSectionFactory>(container);
        }
        private void RegisterPluginExports()
        {
            // IncludeNonPublicTypes lets internal classes marked with PluginExportAttribute
            // qualify. Each match is exposed under all of its interfaces as a singleton, as in the
            // ExportAttribute scan in RegisterAll.
            container.Register(Classes.FromThisAssembly().IncludeNonPublicTypes().Where(type => type.GetCustomAttributes(false).Any(attribute => attribute is PluginExportAttribute)).WithServiceAllInterfaces().LifestyleSingleton());
        }
        private void RegisterUiServices()
        {
            UiServiceInstaller.RegisterUiServices(container);
        }
        private void RegisterRecordOpener()
        {
            // ZoneAreasControllerFactory takes two parameters of the same type, IDrawingFactory.
            // An override keyed by type would hit both, so each parameter is bound by name.
            // Occurrence 0 is the first IDrawingFactory parameter and gets
            // DefaultControllerFactory (HandlerKey). Occurrence 1 is the second and gets
            // PolarControllerFactory (FilterKey).
            string seriesParameter = ContainerExtensions.GetConstructorParameterName<IObservableSeries<IGroupNode2>>(typeof(ZoneAreasControllerFactory), 0, 0);
            string firstDrawingParameter = ContainerExtensions.GetConstructorParameterName<IDrawingFactory>(typeof(ZoneAreasControllerFactory), 0, 0);
            string secondDrawingParameter = ContainerExtensions.GetConstructorParameterName<IDrawingFactory>(typeof(ZoneAreasControllerFactory), 0, 1);
            // The series parameter gets the GenericConfigKey NodeRegistry instead of the default
            // FilteredSourceSet.
            container.Register(Component.For<IRecordOpener>().ImplementedBy<ZoneAreasControllerFactory>().DependsOn(Dependency.OnComponent(seriesParameter, ComponentKeys.GenericConfigKey)).DependsOn(Dependency.OnComponent(firstDrawingParameter, ComponentKeys.HandlerKey)).DependsOn(Dependency.OnComponent(secondDrawingParameter, ComponentKeys.FilterKey)).LifestyleSingleton());
        }
        private void RegisterSelectionLock()
        {
            // The IValueHolder3 and IPauseable parameters are both occurrence 0, because the index
            // counts within each type separately.
            string holderParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(SelectionLockCommand), 0, 0);
            string pauseableParameter = ContainerExtensions.GetConstructorParameterName<IPauseable>(typeof(SelectionLockCommand), 0, 0);
            // The IPauseable is bound to PrimaryLoggerKey, which is the LockableSelection
            // component that also serves IValueHolder3. The command therefore pauses the same
            // object that is the default selection, while it reads ProjectSelectionService through
            // its holder parameter.
            container.Register(Component.For<IResettable2>().ImplementedBy<SelectionLockCommand>().DependsOn(Dependency.OnComponent(holderParameter, ComponentKeys.ServiceLocatorKey)).DependsOn(Dependency.OnComponent(pauseableParameter, ComponentKeys.PrimaryLoggerKey)).LifestyleSingleton());
        }
        private void InvokeBeforeRegister()
        {
            // The static field is read once into a local, so the null check and the call see the
            // same delegate even if another thread changes the hook in between.
            var action = beforeRegister;
            if (action != null) action(container);
        }
        private void InvokeAfterRegister()
        {
            var action = afterRegister;
            if (action != null) action(container);
        }
        private void RegisterProviders()
        {
            // The jobQueue passed to the constructor is not registered as an instance anywhere in
            // this file. It reaches the container only through this installer call.
            ProviderInstaller.Install(container, jobQueue);
        }
        private void RegisterCoreServices()
        {
            CoreServiceInstaller.Install(container);
        }
        private void RegisterCalculationServices()
        {
            ContainerExtensions.RegisterSingleton<IResolverFactory, ProgressBarViewFactory>(container);
            ContainerExtensions.RegisterSingleton<IGainFactory, ProgressFactory>(container);
            ContainerExtensions.RegisterSingleton<IScopeFactory2, SideviewMappingSessionFactory>(container);
            ContainerExtensions.RegisterSingleton<IScopeFactory, SourceViewerFactory>(container);
            // LevelLineMappingController, LevelsViewDock, ReflectionGroups and CalculationContext
            // all bind IJobQueue to ConfigurationKey, so in this file they share one worker.
            container.Register(Component.For<LevelLineMappingController>().ImplementedBy<LevelLineMappingController>().DependsOn(Dependency.OnComponent(typeof(IJobQueue), ComponentKeys.ConfigurationKey)).LifestyleSingleton());
            // The level view shows the results of that same queue.
            container.Register(Component.For<LevelsViewDock>().DependsOn(Dependency.OnComponent(typeof(IJobQueue), ComponentKeys.ConfigurationKey)).LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<IValueSource, SoundPressureSummationSettings>(container);
            ContainerExtensions.RegisterSingleton<IRange, SoundPressureSummationDataObject>(container);
            ContainerExtensions.RegisterSingleton<ISourceGroupFactory, ArrayCaster>(container);
            ContainerExtensions.RegisterSingleton<IObservableSeries<ISourceGroup>, AcousticSourceCollection>(container);
            ContainerExtensions.RegisterNamedSingleton<IValidity, SimulationSettingsFromMapping>(container, ComponentKeys.ValidationKey);
            ContainerExtensions.RegisterNamedSingleton<IValidity, AlwaysEnabledSimulationSettings>(container, ComponentKeys.ObserverKey);
            ContainerExtensions.RegisterSingleton<IItemGroupProvider, LevelSpectraDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IItemLocator, RenderFactory>(container);
            ContainerExtensions.RegisterSingleton<IRenderableSource, ProjectStateObserver>(container);
            ContainerExtensions.RegisterSingleton<IProvider2, ProjectSettingsDataObject>(container);
            ContainerExtensions.RegisterSingleton<IJobRunnerFactory, LevelMappingCalculationFactory>(container);
            ContainerExtensions.RegisterSingleton<IFormulaEvaluator, TransferFunctionProduct>(container);
            ContainerExtensions.RegisterSingleton<IResolverFactory2, AcousticSourceDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IWorkerFactory, AcousticSimulationFactory>(container);
            ContainerExtensions.RegisterSingleton<IInputSource, SideViewRenderer>(container);
            // The same worker class is registered twice under two names, which gives two separate
            // singleton instances, one per name. A consumer that needs a particular queue has to
            // name it. In this file, every explicit IJobQueue override names ConfigurationKey.
            ContainerExtensions.RegisterNamedSingleton<IJobQueue, BackgroundMappingWorker>(container, ComponentKeys.ClockKey);
            ContainerExtensions.RegisterNamedSingleton<IJobQueue, BackgroundMappingWorker>(container, ComponentKeys.ConfigurationKey);
            ContainerExtensions.RegisterSingleton<IDataModel, MappingPoints>(container);
            ContainerExtensions.RegisterSingleton<INamedSource, MappingResolutionSource>(container);
            ContainerExtensions.RegisterSingleton<IStreamMapper, ProjectionMapping>(container);
            ContainerExtensions.RegisterSingleton<AreaPointsMapper, AreaPointsMapper>(container);
            ContainerExtensions.RegisterSingleton<IStreamSource, SimulationSettingsDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IConfigBuilder, MappingPointsDataObjectFactory>(container);
            ContainerExtensions.RegisterSingleton<IStatusReporter, AggregateAreaLines>(container);
            ContainerExtensions.RegisterSingleton<IStatusFactory, AreaLinesFactory>(container);
        }
        private void RegisterImageServices()
        {
            ContainerExtensions.RegisterSingleton<IPlaybackControl, ImageExportCommand>(container);
            ContainerExtensions.RegisterSingleton<IImageTinter, SystemImageRenderer>(container);
            ContainerExtensions.RegisterSingleton<IImageProducer, SideViewToImageConverter>(container);
            ContainerExtensions.RegisterSingleton<IImageReceiver, WatermarkAdder>(container);
            ContainerExtensions.RegisterSingleton<IImageCompositor, ImageStitcher>(container);
            ContainerExtensions.RegisterSingleton<IBitmapSource, ProjectPreviewRenderer>(container);
        }
        private void RegisterLabelers()
        {
            ContainerExtensions.RegisterSingleton<IBinderFactory, CompositeLabeler>(container);
            // A single component serves both services, so the IBindingProvider and the
            // IBinder<IPanelModel> are the same DelegatingEventLabeler instance. With the
            // collection resolver, a dependency on a collection of IBindingProvider receives this
            // component together with the other IBindingProvider registrations in this method.
            container.Register(Component.For<IBindingProvider, IBinder<IPanelModel>>().ImplementedBy<DelegatingEventLabeler>().LifestyleSingleton());
            container.Register(Component.For<IBindingProvider, IBinder<IGroupNode2>>().ImplementedBy<DelegatingTextLabeler>().LifestyleSingleton());
            ContainerExtensions.RegisterSingleton<IBindingProvider, ObservableTextLabeler>(container);
            ContainerExtensions.RegisterSingleton<IBinder<IExecutableNode>, FormattedTextLabelFactory>(container);
            ContainerExtensions.RegisterSingleton<IBinder<IPresetSource>, ParameterlessEventLabelFactory>(container);
            ContainerExtensions.RegisterSingleton<IBindingProvider, MatchingItemLabeler<IPanelModel, ISoundSourceItem>>(container);
            ContainerExtensions.RegisterSingleton<IBindingProvider, MatchingItemLabeler<IGroupNode2, AudienceZone>>(container);
            ContainerExtensions.RegisterSingleton<IBindingProvider, MatchingItemLabeler<IExecutableNode, NumberedPoint>>(container);
            ContainerExtensions.RegisterSingleton<IBindingProvider, MatchingItemLabeler<IPresetSource, LineElement>>(container);
        }
        private void RegisterDirectSoundController()
        {
            // No lifestyle is set, so Windsor's default singleton applies. Both listed services
            // resolve to the same instance, and it uses the ObserverKey settings,
            // AlwaysEnabledSimulationSettings.
            container.Register(Component.For<IBatchWriter2, DirectSoundController>().DependsOn(Dependency.OnComponent(typeof(IValidity), ComponentKeys.ObserverKey)));
        }
        private void RegisterSelection()
        {
            ContainerExtensions.RegisterSingleton<IRefreshable2, CompositeRefresher>(container);
            // LockableSelection is one component exposed as both IValueHolder3 and IPauseable, so
            // both services yield the same instance. It is the first IValueHolder3 registered in
            // this method sequence after the plugin scan, so it is the default for an
            // IValueHolder3 dependency that no override names.
            container.Register(Component.For<IValueHolder3, IPauseable>().ImplementedBy<LockableSelection>().Named(ComponentKeys.PrimaryLoggerKey).LifestyleSingleton());
            // This unnamed registration comes first and becomes the default
            // IObservableSeries<IGroupNode2>. The NodeRegistry registered later under
            // GenericConfigKey is reached only where an override names that key.
            ContainerExtensions.RegisterSingleton<IObservableSeries<IGroupNode2>, FilteredSourceSet<IGroupNode2>>(container);
            ContainerExtensions.RegisterSingleton<IValueBinder, ProjectChangeTracker>(container);
        }
        private void RegisterEditingComponents()
        {
            // All three hosts use the same ControlHost class. Each one needs a distinct name,
            // because Windsor's default name is the implementation type's full name, and two
            // components with the same name cannot both be registered. Each host's grid-node
            // collection is tied to one key, so SessionKey yields WheelZoomMode, TransportKey
            // yields RootNode, and QueueKey yields DefaultVisual.
            RegisterControlHost(ComponentKeys.SessionKey, "SideViewMouseWheelZoomEditingComponent");
            RegisterControlHost(ComponentKeys.TransportKey, "StatusBarInfoEditingComponent");
            RegisterControlHost(ComponentKeys.QueueKey, "ContextMenuEditingComponent");
            ContainerExtensions.RegisterNamedSingleton<s4dtd.IGridNode, WheelZoomMode>(container, ComponentKeys.SessionKey);
            ContainerExtensions.RegisterNamedSingleton<s4dtd.IGridNode, RootNode>(container, ComponentKeys.TransportKey);
            ContainerExtensions.RegisterNamedSingleton<s4dtd.IGridNode, DefaultVisual>(container, ComponentKeys.QueueKey);
            RegisterCoverageAreaEditing();
        }
        private void RegisterCoverageAreaEditing()
        {
            RegisterControlHost(ComponentKeys.ListenerKey, "CoverageAreaCollectionEditingComponent");
            // CoverageAreaViewModelFactory's first IValueHolder3 parameter gets the caller's
            // loggerHolder, which is registered as LoggerKey in RegisterValueHolders.
            string holderParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(CoverageAreaViewModelFactory), 0, 0);
            container.Register(Component.For<IPageMapper<IVoiceHandle>>().ImplementedBy<CoverageAreaViewModelFactory>().DependsOn(Dependency.OnComponent(holderParameter, ComponentKeys.LoggerKey)).LifestyleSingleton().Named(ComponentKeys.TimerKey));
            // ItemVisualMap serves as both the ListenerKey grid node for the coverage-area control
            // host and as IFlagHolder<IVoiceHandle>, and one instance covers both. Its page mapper
            // is the TimerKey CoverageAreaViewModelFactory registered just above.
            container.Register(Component.For<s4dtd.IGridNode, IFlagHolder<IVoiceHandle>>().ImplementedBy<ItemVisualMap<IVoiceHandle>>().Named(ComponentKeys.ListenerKey).LifestyleSingleton().DependsOn(Dependency.OnComponent(typeof(IPageMapper<IVoiceHandle>), ComponentKeys.TimerKey)));
            ContainerExtensions.RegisterSingleton<IRefreshable2, CoverageAreaToggleBase>(container);
        }
        private void RegisterControlHost(string collectionKey, string name)
        {
            // OnComponentCollection fills the host's IEnumerable<IGridNode> only with the
            // components named by collectionKey, instead of every registered IGridNode. The named
            // node may be registered after this call.
            container.Register(Component.For<IRouteProvider>().ImplementedBy<ControlHost>().DependsOn(Dependency.OnComponentCollection<IEnumerable<s4dtd.IGridNode>>(collectionKey)).LifestyleSingleton().Named(name));
        }
        private void RegisterUnits()
        {
            ContainerExtensions.RegisterSingleton<Measurement.IUnitSystemFactory, Measurement.UnitSystemFactory>(container);
            ContainerExtensions.RegisterSingleton<Measurement.IUnitManager, Measurement.UnitManager>(container);
            ContainerExtensions.RegisterSingleton<RefreshTrigger, RefreshTrigger>(container);
        }
        private void RegisterCalculationContext()
        {
            // Because CalculationContext takes two IValueHolder3 parameters, they are bound by
            // name. The first gets LockableSelection (PrimaryLoggerKey) and the second gets
            // ProjectSelectionService (ServiceLocatorKey). IJobQueue goes to the ConfigurationKey
            // worker, and the grid visualizer factory goes to the object built eagerly in
            // RegisterGuiFramework under NotifierKey.
            var overrides = new ServiceOverride[] { Dependency.OnComponent(typeof(IJobQueue), ComponentKeys.ConfigurationKey), Dependency.OnComponent(ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(CalculationContext), 0, 0), ComponentKeys.PrimaryLoggerKey), Dependency.OnComponent(ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(CalculationContext), 0, 1), ComponentKeys.ServiceLocatorKey), Dependency.OnComponent(typeof(s4dtg.IGridVisualizerFactory), ComponentKeys.NotifierKey) };
            ContainerExtensions.RegisterSingletonWithOverrides<CalculationContext, CalculationContext>(container, overrides);
        }
        private void RegisterSelectionServices()
        {
            ContainerExtensions.RegisterNamedSingleton<IValueHolder3, ProjectSelectionService>(container, ComponentKeys.ServiceLocatorKey);
            ContainerExtensions.RegisterSingleton<IStateHolder, SelectionStateTracker>(container);
            // NodeRegistry is named, so it does not displace FilteredSourceSet as the default.
            // FlattenedCollection, AudienceAreasFactory and ZoneAreasControllerFactory reach it
            // through GenericConfigKey.
            ContainerExtensions.RegisterNamedSingleton<IObservableSeries<IGroupNode2>, NodeRegistry>(container, ComponentKeys.GenericConfigKey);
            // SourceRegistry reads the caller's parentHolder through ParentLoggerKey.
            container.Register(Component.For<IObservableSeries<IPanelModel>>().ImplementedBy<SourceRegistry>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
        }
        private void RegisterValueHolders()
        {
            // These are the caller's objects, and the container hands them out as they are rather
            // than constructing them. Each name is what the overrides elsewhere in this file refer
            // to. For example, ParentLoggerKey serves SourceRegistry, the two drawing factories,
            // the box visual factories and several audience-area factories.
            container.Register(Component.For<IValueHolder3>().Instance(parentHolder).Named(ComponentKeys.ParentLoggerKey));
            container.Register(Component.For<IValueHolder3>().Instance(secondaryHolder).Named(ComponentKeys.SecondaryLoggerKey));
            container.Register(Component.For<IValueHolder3>().Instance(firstDependencyHolder).Named(ComponentKeys.FirstDependencyKey));
            container.Register(Component.For<IValueHolder3>().Instance(secondDependencyHolder).Named(ComponentKeys.SecondDependencyKey));
            container.Register(Component.For<IValueHolder3>().Instance(loggerHolder).Named(ComponentKeys.LoggerKey));
            // Named ExtensionKey, so a dependency reaches this factory only by naming that key.
            container.Register(Component.For<ISolverFactory>().ImplementedBy<CachedDirectSoundCalculatorFactory>().LifestyleSingleton().Named(ComponentKeys.ExtensionKey));
        }
        private void RegisterGuiFramework()
        {
            ContainerExtensions.RegisterSingleton<s4gi.DialogFactoryBase, s4gwi.DialogFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.GuiFramework, s4fgwi.WinFormsGuiFramework>(container);
            // Transient components give a new instance on every resolve, unlike the singleton view
            // factories around them.
            ContainerExtensions.RegisterTransient<s4dtd.IVisualCollection, s4dtd.VisualCollection>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IGuiHost, s4fgwi.GuiHost>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IChartPanel, s4fgwi.ChartPanel>(container);
            ContainerExtensions.RegisterTransient<s4fgi.ElementSource, s4fgwi.WinFormsElementSource>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IGuiCommands, s4fgwi.GuiCommands>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IRendererHost, s4fgwi.RendererHost>(container);
            ContainerExtensions.RegisterTransient<s4fgi.LegendUi, s4fgwi.WinFormsLegendUi>(container);
            ContainerExtensions.RegisterTransient<s4fgi.ChartGui, s4fgwi.WinFormsChartGui>(container);
            ContainerExtensions.RegisterTransient<s4fgi.RendererView, s4fgwi.WinFormsRendererView>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IToolState, s4fgwi.ToolState>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IFirGenerationSettingsEditorFactory, s4fgwi.FirGenerationSettingsEditorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IProgressBarViewFactory, s4fgwi.WinFormsProgressBarFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IFilterSettingsEditorFactory, s4fgwi.WinFormsFilterSettingsEditorFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IProjectMessagesViewFactory, s4fgwi.WinFormsProjectMessagesViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IMessageSummaryViewFactory, s4fgwi.WinFormsMessageSummaryViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IManageSystemDefinitionsViewFactory, s4fgwi.WinFormsManageSystemDefinitionsViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IMoveSourcesViewFactory, s4fgwi.WinFormsMoveSourcesViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.ISubArrayEditorViewFactory, s4fgwi.WinFormsSubArrayEditorViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IFilterSetsViewFactory, s4fgwi.WinFormsFilterSetsViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IFirOptimizerViewFactory, s4fgwi.WinFormsFirOptimizerViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IDrarovoOptimizerViewFactory, s4fgwi.WinFormsDrarovoOptimizerViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IMatrixEditorViewFactory, s4fgwi.WinFormsMatrixEditorViewFactory>(container);
            // Each toolbar binding gets a toolbar of its own.
            ContainerExtensions.RegisterTransient<s4fgi.IToolbarView, s4fgwi.ToolbarView>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.DefaultViewFactory, s4fgwi.WinFormsDefaultViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.PolarViewFactory, s4fgwi.WinFormsPolarViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IZoneAreasViewFactory, s4fgwi.WinFormsZoneAreasViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.GroupViewFactory, s4fgwi.WinFormsGroupViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.PresetViewFactory, s4fgwi.WinFormsPresetViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.ViewFactory, s4fgwi.WinFormsViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.INullViewFactory, s4fgwi.WinFormsNullViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.GainDelayPolarityEditorViewFactory, s4fgwi.WinFormsGainDelayPolarityEditorViewFactory>(container);
            ContainerExtensions.RegisterSingleton<s4fgi.IImportSystemDefinitionsViewFactory, s4fgwi.WinFormsImportSystemDefinitionsViewFactory>(container);
            ContainerExtensions.RegisterTransient<s4fgi.IResultsView, s4fgwi.ResultsView>(container);
            ContainerExtensions.RegisterTransient<s4fgi.ISideViewSettingsView, s4fgwi.SideViewSettingsView>(container);
            // The grid visualizer factory is created right away, during registration, not when it
            // is first resolved. Any failure in CreateSession therefore surfaces from RegisterAll.
            s4dtg.IGridVisualizerFactory gridVisualizerFactory = new App.Printing.SessionFactory().CreateSession();
            // The factory method returns the object created above on every call, so each
            // resolution under NotifierKey yields that same object.
            container.Register(Component.For<s4dtg.IGridVisualizerFactory>().UsingFactoryMethod(() => gridVisualizerFactory, false).Named(ComponentKeys.NotifierKey));
        }
        private void RegisterRepositories()
        {
            RepositoryInstaller.Install(container);
            // ChartVisualizer's two IObjectGetter parameters are told apart by occurrence. The
            // first gets ToolbarItemsBinding (CacheKey) and the second gets ToolbarBinding
            // (ValidatorKey), both registered in RegisterObjectGetters. No lifestyle is set, so
            // Windsor's default singleton applies.
            string cacheParameter = ContainerExtensions.GetConstructorParameterName<IObjectGetter>(typeof(ChartVisualizer), 0, 0);
            string validatorParameter = ContainerExtensions.GetConstructorParameterName<IObjectGetter>(typeof(ChartVisualizer), 0, 1);
            container.Register(Component.For<IBoxedHandle>().ImplementedBy<ChartVisualizer>().DependsOn(Dependency.OnComponent(cacheParameter, ComponentKeys.CacheKey)).DependsOn(Dependency.OnComponent(validatorParameter, ComponentKeys.ValidatorKey)));
        }
        private void RegisterObjectGetters()
        {
            RegisterToolbarItems();
            RegisterToolbarBinding();
        }
        private void RegisterServices()
        {
            ServiceInstaller.Install(container);
        }
        private void RegisterCacheComponents()
        {
            // The registrar receives this container and adds its registrations when Register is
            // called.
            CacheComponentRegistrar registrar = new CacheComponentRegistrar(container);
            registrar.Register();
        }
        private void RegisterGridVisuals()
        {
            GridVisualRegistrar.Register(container);
        }
        private void RegisterChartElements()
        {
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, ScaleBarLayer>(container);
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, OriginAxesController>(container);
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, ArrowPresenter>(container);
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, HeightLimitVisual>(container);
        }
        private void RegisterDraggedSelection()
        {
            // The dragged-selection visuals read the caller's secondaryHolder
            // (SecondaryLoggerKey). In this file, they are the only consumer of that holder.
            container.Register(Component.For<ISessionFactory2>().ImplementedBy<DraggedSelectionVisuFactory>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.SecondaryLoggerKey)).LifestyleSingleton());
        }
        /// <summary>
        /// Several of these groups add IChartElement registrations: the four in
        /// RegisterChartElements, plus one VisuCollection each for panels, audience areas,
        /// receivers and coverage areas. A consumer that takes a collection of IChartElement
        /// receives all of them through the collection resolver.
        /// </summary>
        private void RegisterVisuals()
        {
            RegisterGridVisuals();
            RegisterChartElements();
            RegisterCoverageAreaVisuals();
            RegisterPanelVisuals();
            RegisterAudienceAreaVisuals();
            RegisterReceiverVisuals();
            RegisterReflectionGroups();
        }
        private void RegisterCoverageAreaVisuals()
        {
            string holderParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(AreaLayerFactory), 0, 0);
            // AreaLayerFactory's first IValueHolder3 parameter gets the caller's loggerHolder
            // (LoggerKey). The factory is named ReaderKey so that only the coverage-area
            // VisuCollection below picks it up.
            container.Register(Component.For<IResolver2<IVoiceHandle>>().ImplementedBy<AreaLayerFactory>().DependsOn(Dependency.OnComponent(holderParameter, ComponentKeys.LoggerKey)).LifestyleSingleton().Named(ComponentKeys.ReaderKey));
            // The coverage-area VisuCollection is registered both as an IChartElement and under
            // its own closed type, and both yield one instance named WriterKey.
            container.Register(Component.For<s4dtg.IChartElement, VisuCollection<IVoiceHandle>>().ImplementedBy<VisuCollection<IVoiceHandle>>().DependsOn(Dependency.OnComponent(typeof(IResolver2<IVoiceHandle>), ComponentKeys.ReaderKey)).LifestyleSingleton().Named(ComponentKeys.WriterKey));
        }
        private void RegisterInstances()
        {
            ContainerExtensions.RegisterInstance<s4fgi.GuiFactory>(container, guiFactory);
            ContainerExtensions.RegisterInstance<s4dti.ThemeManager>(container, themeManager);
            ContainerExtensions.RegisterInstance<IDocumentState>(container, documentState);
            ContainerExtensions.RegisterInstance<Persistence2.IWorker>(container, projectServices);
            ContainerExtensions.RegisterInstance<ChangeNotifyingFlag>(container, changeFlag);
            // The caller's viewPort is cast to IViewPort so that one instance serves both
            // IViewPort and IViewPortOwner. If the object does not implement IViewPort, the cast
            // throws InvalidCastException during RegisterAll.
            container.Register(Component.For<IViewPort, IViewPortOwner>().Instance((IViewPort)viewPort));
            ContainerExtensions.RegisterInstance<IPageModel>(container, pageModel);
            ContainerExtensions.RegisterInstance<ToolStripStatusLabel>(container, statusLabel);
            ContainerExtensions.RegisterInstance<IController>(container, controller);
            ContainerExtensions.RegisterInstance<IProjectSettings>(container, projectSettings);
            ContainerExtensions.RegisterInstance<s4sy.ILocalServer>(container, localServer);
            ContainerExtensions.RegisterInstance<IValueHolder>(container, valueHolder);
            ContainerExtensions.RegisterInstance<s4sy.IStandardQueryFactory>(container, queryFactory);
            ContainerExtensions.RegisterInstance<IScopeHandle>(container, scopeHandle);
            ContainerExtensions.RegisterInstance<IDocumentStore>(container, documentStore);
            ContainerExtensions.RegisterInstance<IChangeNotifier>(container, changeNotifier);
        }
        private void RegisterToolbarItems()
        {
            // The collection holds exactly the three named sources, in the order the keys are
            // listed. The third one is registered by RepositoryInstaller. The two sources defined
            // here are registered after this line, which works because the names are resolved
            // later.
            container.Register(Component.For<IObjectGetter>().ImplementedBy<ToolbarItemsBinding>().DependsOn(Dependency.OnComponentCollection<IEnumerable<IObjectSource>>(ComponentKeys.MapperKey, ComponentKeys.SerializerKey, RepositoryInstaller.PrimaryRepositoryKey)).Named(ComponentKeys.CacheKey).LifestyleSingleton());
            ContainerExtensions.RegisterNamedSingleton<IObjectSource, SectionEventBinder>(container, ComponentKeys.MapperKey);
            ContainerExtensions.RegisterNamedSingleton<IObjectSource, ResultsSynchronizer>(container, ComponentKeys.SerializerKey);
        }
        private void RegisterToolbarBinding()
        {
            container.Register(Component.For<IObjectGetter>().ImplementedBy<ToolbarBinding>().Named(ComponentKeys.ValidatorKey).LifestyleSingleton());
        }
        private void RegisterReceiverVisuals()
        {
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, VisuCollection<IExecutableNode>>(container);
            // Occurrence 1 binds only the second IValueHolder3 parameter to parentHolder. The
            // first is left to the default, LockableSelection, unless a plugin export or the
            // BeforeRegister hook registered an IValueHolder3 earlier. No lifestyle is set, so
            // Windsor's singleton default applies.
            string holderParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(ReceiverVisualFactory), 0, 1);
            container.Register(Component.For<IResolver2<IExecutableNode>>().ImplementedBy<ReceiverVisualFactory>().DependsOn(Dependency.OnComponent(holderParameter, ComponentKeys.ParentLoggerKey)));
        }
        private void RegisterAudienceAreaVisuals()
        {
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, VisuCollection<IGroupNode2>>(container);
            ContainerExtensions.RegisterSingleton<IResolver2<IGroupNode2>, AudienceZoneVisuFactory>(container);
            string labelsParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(AudienceAreaFrontBackLabelsFactory), 0, 0);
            container.Register(Component.For<IRecordFactory>().ImplementedBy<AudienceAreaFrontBackLabelsFactory>().DependsOn(Dependency.OnComponent(labelsParameter, ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
            string firstParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(AudienceAreaVisualFactory), 0, 0);
            string secondParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(AudienceAreaVisualFactory), 0, 1);
            string thirdParameter = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(AudienceAreaVisualFactory), 0, 2);
            // The three IValueHolder3 parameters of AudienceAreaVisualFactory, in constructor
            // order, get the caller's parentHolder and the two ObservableValue holders that the
            // constructor created.
            container.Register(Component.For<IItemPairFinder>().ImplementedBy<AudienceAreaVisualFactory>().DependsOn(Dependency.OnComponent(firstParameter, ComponentKeys.ParentLoggerKey)).DependsOn(Dependency.OnComponent(secondParameter, ComponentKeys.FirstDependencyKey)).DependsOn(Dependency.OnComponent(thirdParameter, ComponentKeys.SecondDependencyKey)).LifestyleSingleton());
        }
        private void RegisterPanelVisuals()
        {
            ContainerExtensions.RegisterSingleton<s4dtg.IChartElement, VisuCollection<IPanelModel>>(container);
        }
        private void RegisterReflectionGroups()
        {
            // ReflectionGroups shares the ConfigurationKey worker with CalculationContext and the
            // level views.
            container.Register(Component.For<IGridData>().ImplementedBy<ReflectionGroups>().DependsOn(Dependency.OnComponent(typeof(IJobQueue), ComponentKeys.ConfigurationKey)).LifestyleSingleton());
        }
        private void RegisterSideViewCoverageAreas()
        {
            // SideViewCoverageAreas reads LockableSelection explicitly through PrimaryLoggerKey,
            // so it stays bound to it even if a plugin export changes the default IValueHolder3.
            container.Register(Component.For<IObservableSeries<IVoiceHandle>>().ImplementedBy<SideViewCoverageAreas>().DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.PrimaryLoggerKey)).LifestyleSingleton());
        }
    }
}
