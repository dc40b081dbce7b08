/*
 * Adapts a sound source supplied by an external plugin to the host's sound-source base class. The
 * constructor builds one of three source models (loudspeaker, cluster or line array) from the
 * owner's system type and creates the project and network session. It then loads the plugin
 * through either the newer plugin-instance path or the legacy interface-set path, and wires events
 * in both directions. Host-side position and orientation changes flow through UpdatePosition and
 * UpdateOrientation into the model record and the plugin's source properties. Plugin-side changes
 * come back through event handlers that end in OnProjectChanged. Drawing members turn element
 * outlines into GraphicsPath lists under one shared transform. Persistence copies the plugin state
 * as one byte blob.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using Geometry;
using S4.Core.Data.Objects;
using s4sogll;
using FileDialogs;
using MouseHandlesAdapter = RemotingProxies.MouseHandlesConfigProxy;
using S4.SignalNetwork.Objects.Interfaces;
using s4sisigui;
using BRASATRA.Focus.Model;
using BRASATRA.SoundSources;
using BRASATRA.SoundSources.DllInterfaceTypes;
using mr = BRASATRA.Focus.Strings;
using js = BRASATRA.Focus.Model.ProjectChangedStage;

namespace Licensing {
    /// <summary>
    /// Exactly one of the loudspeaker, cluster and linearray fields is set, chosen from
    /// Owner.SystemType in the constructor. Nearly every member switches on that same type and
    /// reads only the matching field. Default branches either throw or return an empty result.
    /// </summary>
    internal class ExternalSourceAdapter : SoundSourceBase {
        #region Members
        #region Privates
        /// <summary>
        /// Receives the element that MoveTo hits, and is cleared when a click hits no element.
        /// </summary>
        private readonly IValueHolder3 selectionHolder;
        private readonly IUndoStack undoStack;
        /// <summary>
        /// Built only when the optimizer survives the constructor's checks. ReadState, Contains and
        /// SaveState point its Optimizer back at the adapter after plugin state has been replaced.
        /// </summary>
        private OptimizerPresenter optimizerPresenter;
        #region armonia definition dependent data
        private readonly s4sogll.LoudspeakerSource loudspeaker;
        private readonly ClusterSource cluster;
        private readonly LinearraySource linearray;
        /// <summary>
        /// The same list instance is cleared and refilled on each height-limit change, then handed
        /// to the plugin's messages object.
        /// </summary>
        private readonly List<Message> externalMessages = new List<Message>();
        /// <summary>
        /// Set only for line arrays. Its ItemsChanged event drives OnElementsChanged, which
        /// forwards line-array data to the plugin.
        /// </summary>
        private readonly ObservableStore<TimedSample> elementQuery;
        #endregion
        private readonly ISoundProjectFactory projectFactory;
        private readonly ISessionFactory3 networkSessionFactory;
        private readonly ITransactionFactory transactionFactory;
        private readonly ISessionFactory sessionFactory;
        private readonly IScopeFactory scopeFactory;
        private readonly s4fgi.GuiFramework guiFramework;
        private readonly s4gco.IModalHostControllerFactory dataSourceFactory;
        private readonly IMapColorCalculatorFactory mapColorCalculatorFactory;
        private readonly IMapPositionCalculatorFactory mapPositionCalculatorFactory;
        private readonly INodeCalculatorFactory nodeCalculatorFactory;
        private readonly ISplineCalculatorFactory splineCalculatorFactory;
        private readonly IPermissionCheck permissionCheck;
        #region optional dynamic interfaces
        /// <summary>
        /// Set only by the legacy load path. A null value selects the plugin-instance branch in
        /// GetGllConfiguration, GetDllData, SetDllData and ApplyUnitOfLength.
        /// </summary>
        private IConfiguration configuration;
        private IOptimizerWithFilterExport optimizer;
        private IEmbeddedGui embeddedGui;
        private ISourceProperties sourceProperties;
        private ILinearrayPinPoints pinPoints;
        private IMessages messages;
        private IReportProvider reportProvider;
        private IAutoSplay autoSplay;
        private IHeightLimitEditor heightLimitEditor;
        private IReportProviderV2 reportProviderV2;
        private ISignalNetworkController signalNetworkController;
        private ISplayableSystem splayableSystem;
        #endregion
        /// <summary>
        /// Set during legacy loading when an optimization engine part reports the fixed preferred
        /// identifier tested there. While true, Mode reports Paused and the optimizer is kept even
        /// for an inactive owner.
        /// </summary>
        private bool usesExternalOptimizer;
        private IMouseHandles mouseHandles;
        private ISignalNetwork signalNetwork;
        /// <summary>
        /// Cached copies of the plugin's pin point mode and indices. They are read once in the
        /// constructor and then kept current by the pin point events.
        /// </summary>
        private int leftPinPoint;
        private int rightPinPoint;
        private PinPointMode pinPointMode;
        /// <summary>
        /// Index into the element list of the active system type; -1 means no element is selected.
        /// MoveTo sets it.
        /// </summary>
        private int selectedElement = -1;
        /// <summary>
        /// True when the plugin-instance path loaded. It changes the stage chosen in IsLiveUpdate
        /// and HandleGllConfiguration, and it enables undo checkpoints in Commit.
        /// </summary>
        private bool isPluginInstance;
        /// <summary>
        /// Comes from the properties controller on the plugin-instance path only; UserControl
        /// returns null while it is unset.
        /// </summary>
        private object winFormsGui;
        private IExternalPersistence externalPersistence;
        private IExternalPropertiesController propertiesController;
        private IExternalGll externalGll;
        /// <summary>
        /// Created only on the plugin-instance path. ApplyUnitOfLength writes the active unit
        /// system here when no legacy configuration exists.
        /// </summary>
        private UnitSystemConfiguration unitConfiguration;
        private BRASATRA.Plugin.IPluginInstance pluginInstance;
        /// <summary>
        /// True only while ApplyLinearrayRecord applies a record. OnElementsChanged checks it so
        /// that records applied by this adapter are not sent back to the plugin.
        /// </summary>
        private bool suppressGllSync;
        private FileDialogFactory fileDialogFactory;
        private DialogService dialogService;
        #endregion
        #region constructors
        /// <summary>
        /// Order matters in this constructor. The model and processor are created before
        /// InitializeNetwork, the network session exists before the plugin loads, and the plugin's
        /// objects exist before any event subscription or configuration read.
        /// </summary>
        public ExternalSourceAdapter(IGraphicItem model,
                    IMetrics metrics,
                    s4sin.SignalBuffer settings,
                    s4sin.SignalBuffer displaySettings,
                    GlobalNetwork network,
                    IValueHolder3 selectionHolder,
                    IUndoStack undoStack,
                    ISoundProjectFactory projectFactory,
                    ISessionFactory3 networkSessionFactory,
                    ITransactionFactory transactionFactory,
                    ISessionFactory sessionFactory,
                    IScopeFactory scopeFactory,
                    s4fgi.GuiFramework guiFramework,
                    s4gco.IModalHostControllerFactory dataSourceFactory,
                    IMapColorCalculatorFactory mapColorCalculatorFactory,
                    IMapPositionCalculatorFactory mapPositionCalculatorFactory,
                    INodeCalculatorFactory nodeCalculatorFactory,
                    ISplineCalculatorFactory splineCalculatorFactory,
                    IPermissionCheck permissionCheck,
                    FileDialogFactory fileDialogFactory,
                    DialogService dialogService) : base(model, network, transactionFactory) {
            this.fileDialogFactory = fileDialogFactory;
            this.dialogService = dialogService;
            this.permissionCheck = permissionCheck;
            this.scopeFactory = scopeFactory;
            this.guiFramework = guiFramework;
            this.sessionFactory = sessionFactory;
            this.transactionFactory = transactionFactory;
            this.networkSessionFactory = networkSessionFactory;
            this.projectFactory = projectFactory;
            this.selectionHolder = selectionHolder;
            this.undoStack = undoStack;
            this.dataSourceFactory = dataSourceFactory;
            this.mapColorCalculatorFactory = mapColorCalculatorFactory;
            this.mapPositionCalculatorFactory = mapPositionCalculatorFactory;
            this.nodeCalculatorFactory = nodeCalculatorFactory;
            this.splineCalculatorFactory = splineCalculatorFactory;
            #region perform member copies
            this.metrics = metrics;
            // Picks the model from the owner's system type; an unknown type leaves soundSource
            // unset here.
            switch (Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    loudspeaker = (Owner as IGraphicItem).BuildLoudspeaker();
                soundSource = loudspeaker;
                break;
                case SystemDefinitionType.Cluster:
                    cluster = (Owner as IGraphicItem).BuildCluster();
                soundSource = cluster;
                break;
                case SystemDefinitionType.Linearray:
                    linearray = (Owner as IGraphicItem).BuildLinearray();
                // Only the line array tracks its element collection. The handler is attached
                // before GetItems is called on the query.
                elementQuery = linearray.Parameters.GetCollection<TimedSample>();
                elementQuery.ItemsChanged += OnElementsChanged;
                elementQuery.GetItems();
                soundSource = linearray;
                break;
            }
            // The project wraps the chosen sound source. InitializeNetwork below passes this
            // processor to the network session factory, so this assignment must come first.
            processor = projectFactory.CreateProject(soundSource);
            #endregion
            // Runs before LoadPlugin because the legacy path builds a SignalNetwork over
            // soundProject when the plugin offers a signal network controller.
            InitializeNetwork(this.metrics.MinimumPoint);
            LoadPlugin(model);
            // mouseHandles is filled only by the legacy load. Wrapping therefore happens after
            // loading and does nothing on the plugin-instance path.
            WrapMouseHandles();
            // An inactive owner drops the optimizer, so no optimizer presenter is built below. The
            // exception is when the plugin chose the external optimizer.
            if (!Owner.IsActive && !usesExternalOptimizer) {
                optimizer = null;
            }
            if(configuration != null) {
                configuration.GllConfigurationChanged += new GllConfigurationChangedEvent(OnGllConfigurationChanged);
            }
            // Both load paths assign sourceProperties: it is a required legacy interface, and the
            // plugin-instance path reads it from the legacy model. It is used unguarded from here
            // on.
            sourceProperties.LabelChanged += new SourceLabelChangedEvent(OnLabelChanged);
            sourceProperties.OrientationChanged += new SourceOrientationChangedEvent(OnOrientationChanged);
            sourceProperties.PositionChanged += new SourcePositionChangedEvent(OnPositionChanged);
            Changed3 += new System.Action<object, ProjectChangeNotice>(OnHeightLimitsChanged);
            // These are static, process-wide events; Dispose detaches both handlers so the adapter
            // is not kept alive by them.
            Units2.Units.UnitSystemChanged += new Units2.BoolCallback(OnUnitsChanged);
            Persistence2.OffsetTracker.OffsetChanged += new System.Action(OnOriginChanged);
            #region copy uninjectable dependent data (model injectables)
            Owner = model;
            this.settings = settings;
            this.displaySettings = displaySettings;
            #endregion
            #region initialize uninjectable dependent data (software object hierarchy concerns)
            Initialize();
            // renderer is created by Initialize, so that call has to come first.
            editor = this.sessionFactory.CreateSession(soundProject, this.displaySettings, renderer.Canvas, this);
            // The viewer scope uses the same network and sound project that the editor session
            // received.
            viewer = this.scopeFactory.CreateScope(network, soundProject);
            #endregion
            byte[] shadingSetting;
            // Every calculator factory that needs UI-thread dispatch shares the single dispatcher
            // created from the GUI framework.
            if(optimizer != null) {
                s4siso.IUiThreadDispatcher gridParameterFactory = new UiThreadDispatcher(this.guiFramework);
                ILoadCalculatorFactory loadCalculatorFactory = new LoadCalculatorFactory(gridParameterFactory);
                IIntersectionStateCalculatorFactory intersectionStateCalculatorFactory = new IntersectionStateCalculatorFactory(gridParameterFactory);
                IIntersectionCalculatorFactory intersectionCalculatorFactory = new IntersectionCalculatorFactory(gridParameterFactory);
                IMapCalculatorFactory mapCalculatorFactory = new MapCalculatorFactory(gridParameterFactory);
                IPassedCalculatorFactory passedCalculatorFactory = new PassedCalculatorFactory();
                optimizerPresenter = new OptimizerPresenter(this, SoundScene.Current, optimizer, new OptimizationSessionFactory(SoundScene.Current, s4fgwi.WinFormsFirOptimizerViewFactory.Instance, s4fgwi.WinFormsDrarovoOptimizerViewFactory.Default, new ServerViewFactory(new s4fgwi.WinFormsMatrixEditorViewFactory(), ThemeManager.CurrentTheme), new CalculatorSet(this.mapPositionCalculatorFactory, this.mapColorCalculatorFactory, loadCalculatorFactory, intersectionStateCalculatorFactory, intersectionCalculatorFactory, mapCalculatorFactory, passedCalculatorFactory, this.nodeCalculatorFactory, this.splineCalculatorFactory, new SplineSolverFactory(gridParameterFactory)), new DialogCalculatorSet(passedCalculatorFactory, new MarginCalculatorFactory(), mapCalculatorFactory, intersectionStateCalculatorFactory, intersectionCalculatorFactory), new ConfigurationContextProvider(SoundScene.Current), this.dataSourceFactory, new WhitelistChecker(new FirmakerWhitelistCheck(), new SoundSourceWhitelistCheck(new GllsFeature01Provider(), new WhitelistedSignatureChecker(new BRASATRA.Cryptography.DigitalSigningNg())))), CalculationContext.ActiveSession, this.permissionCheck);
            }
            #region initialize dynamic interfaces
            if(pinPoints != null) {
                pinPoints.PinPointModeChanged += new PinPointModeChangedEvent(OnPinPointModeChanged);
                pinPoints.PinPointsChanged += new PinPointsChangedEvent(OnPinPointsChanged);
                // The initial mode and indices are read so the cached fields match the plugin
                // before any change event arrives.
                Tuple<PinPointMode, int, int> pinPointsState = pinPoints.PinPointModusAndIndicees;
                pinPointMode = pinPointsState.Item1;
                leftPinPoint = pinPointsState.Item2;
                rightPinPoint = pinPointsState.Item3;
            }
            if(heightLimitEditor != null) {
                heightLimitEditor.SpawnInternalHeightLimitEditor += new SpawnInternalHeightLimitEditorEvent(ShowHeightLimitEditor);
            }
            // The plugin's current configuration bytes are applied to the model before
            // notification. Listeners therefore see the plugin-defined layout on the first redraw.
            shadingSetting = GetGllConfiguration();
            ApplyGllConfiguration(shadingSetting);
            OnProjectChanged(this, Option.ConfigurationChanged, js.FinishedDrawing);
            if(autoSplay != null) {
                autoSplay.AutoSplayRequested += new AutoSplayRequestedEvent(OnAutoSplayRequested);
            }
            #endregion
            // Pushes the initial host position and orientation into both the model record and the
            // plugin's source properties.
            UpdatePosition();
            UpdateOrientation();
            editor.Result.Ended += new EventHandler(OnEditorChanged);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Builds a new list of description/image pairs from the report provider's extra rigging
        /// graphics, in the order the provider returns them. It returns an empty list when there is
        /// no provider or no extra info.
        /// </summary>
        public override List<Tuple<string,Image>> Thumbnails {
            get {
                if(reportProvider!=null && reportProvider.AdditionalRiggingInfo!=null) {
                    List<Tuple<string,Image>> additionalGraphicsInformation=new List<Tuple<string,Image>>();
                    foreach(IReportGraphics graphics in reportProvider.AdditionalRiggingInfo) {
                        Image graphicsImage = graphics.Image.Image;
                        string graphicsDescription=graphics.Description;
                        additionalGraphicsInformation.Add(new Tuple<string,Image>(graphicsDescription,graphicsImage));
                    }
                    return additionalGraphicsInformation;
                }
                return new List<Tuple<string,Image>>();
            }
        }
        public override IMouseHandles MouseHandles {
            get { return mouseHandles; }
        }
        public IReportProviderV2 ReportProvider {
            get { return reportProviderV2; }
        }
        /// <summary>
        /// While the external optimizer is in use, the mode is forced to Paused regardless of the
        /// base state.
        /// </summary>
        public override TransportState Mode {
            get {
                if(usesExternalOptimizer) {
                    return TransportState.Paused;
                } else {
                    return base.Mode;
                }
            }
        }
        /// <summary>
        /// Every request for the embedded GUI handle first syncs origin, units, position and
        /// orientation into the plugin. The GUI then opens showing current values. embeddedGui is
        /// set only on the legacy path.
        /// </summary>
        public IntPtr WindowHandle { get { IntPtr handle = embeddedGui.GetGuiHandle(); SyncSourceProperties(); return handle; } }
        /// <summary>
        /// Syncs the same properties as WindowHandle, but only when a WinForms control exists.
        /// </summary>
        public object UserControl { get { if(winFormsGui==null) { return null; } SyncSourceProperties(); return winFormsGui; } }
        /// <summary>
        /// A null label in the plugin is replaced by "default" and written back on first read, so
        /// callers never receive null.
        /// </summary>
        public override string Label {
            get {
                if(sourceProperties.Label == null) {
                    sourceProperties.Label = "default";
                }
                return sourceProperties.Label;
            }
            set { sourceProperties.Label = value; }
        }
        /// <summary>
        /// Matches the plugin label against the owner caption, either exactly or as the caption
        /// plus a space and one to five digits. With caption "Main", "Main 12" matches while
        /// "Main12" and "Main 123456" do not. Regex.Escape keeps caption characters literal. A null
        /// caption yields the pattern for a space followed by digits only.
        /// </summary>
        public override bool IsSelected {
            get {
                if(Owner.Caption == sourceProperties.Label) {
                    return true;
                }
                Regex digitmatch = new Regex("^"+Regex.Escape(Owner.Caption ?? string.Empty)+" [0-9]{1,5}$");
                if(digitmatch.IsMatch(sourceProperties.Label)) {
                    return true;
                }
                return false;
            }
        }
        public s4sogll.LoudspeakerSource Loudspeaker { get { return loudspeaker; } }
        public ClusterSource Cluster { get { return cluster; } }
        public virtual LinearraySource Linearray { get { return linearray; } }
        /// <summary>
        /// Line arrays report the layout height; the other types report their definition height.
        /// </summary>
        public override double Height {
            get {
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker:
                      return loudspeaker.Definition.Height;
                    case SystemDefinitionType.Cluster:
                      return cluster.Definition.Height;
                    case SystemDefinitionType.Linearray:
                      return linearray.Definition.Layout.Height;
                    default:
                      throw new Exception();
                }
            }
        }
        /// <summary>
        /// Only a line array can loop; the result mirrors whether its rigging frame's tilt is
        /// locked.
        /// </summary>
        public override bool IsLooping {
            get {
                if(Owner.SystemType != SystemDefinitionType.Linearray) {
                    return false;
                }
                return linearray.Definition.Layout.Rigging.Frame.IsTiltLocked;
            }
        }
        public bool IsArray { get { return Owner.SystemType == SystemDefinitionType.Linearray; } }
        /// <summary>
        /// Builds the relative paths at the source's own position and merges them into one path. It
        /// returns the top edge of their combined bounds. Each temporary path is disposed once it
        /// has been added, and the merged path is disposed by the using block.
        /// </summary>
        public override double Pitch {
            get {
                List<GraphicsPath> paths=BuildPaths(End.X,End.Y,false);
                using(GraphicsPath all=new GraphicsPath()) {
                    foreach(GraphicsPath p in paths) {
                        all.AddPath(p,false);
                        p.Dispose();
                    }
                    RectangleF rect=all.GetBounds();
                    return rect.Top;
                }
            }
        }
        /// <summary>
        /// Only a line array has a reference point, taken from its layout orientation rotated a
        /// quarter turn counterclockwise. The other two types throw NotSupportedException.
        /// </summary>
        public s3.Point3D ReferencePoint {
            get {
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        throw new NotSupportedException();
                    }
                    case SystemDefinitionType.Cluster: {
                        throw new NotSupportedException();
                    }
                    case SystemDefinitionType.Linearray: {
                        return GeometryExtensions.RotateQuarterCcw(linearray.Definition.Layout.Orientation);
                    }
                    default:
                        throw new Exception();
                }
            }
        }
        /// <summary>
        /// Line arrays only. Returns, in frame order, each rigging point's Orientation rotated a
        /// quarter turn counterclockwise; the other types throw.
        /// </summary>
        public List<s3.Point3D> PinpointPositions {
            get {
                List<s3.Point3D> orientations;
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        throw new NotSupportedException();
                    }
                    case SystemDefinitionType.Cluster: {
                        throw new NotSupportedException();
                    }
                    case SystemDefinitionType.Linearray: {
                        orientations=new List<s3.Point3D>();
                        RiggingPoint[] elements=linearray.Definition.Layout.Rigging.Frame.Points.ToArray();
                        for(int i=0;i<elements.Count();i++) {
                            orientations.Add(GeometryExtensions.RotateQuarterCcw(elements[i].Orientation));
                        }
                        return orientations;
                    }
                    default: {
                        throw new Exception();
                    }
                }
            }
        }
        /// <summary>
        /// Positions are read from the model and rotated a quarter turn counterclockwise.
        /// UpdatePosition writes the host position with the clockwise rotation. An unknown type
        /// yields an empty list.
        /// </summary>
        public List<s3.Point3D> ElementPositions {
            get {
                List<s3.Point3D> positions=new List<s3.Point3D>();
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        positions.Add(GeometryExtensions.RotateQuarterCcw(loudspeaker.Definition.Sample.Position));
                        break;
                    }
                    case SystemDefinitionType.Cluster: {
                        for(int i=0;i<cluster.Definition.Elements.Count;i++) {
                            positions.Add(GeometryExtensions.RotateQuarterCcw(cluster.Definition.Elements[i].Position));
                        }
                        break;
                    }
                    case SystemDefinitionType.Linearray: {
                        for(int i=0;i<linearray.Definition.Layout.Elements.Count;i++) {
                            positions.Add(GeometryExtensions.RotateQuarterCcw(linearray.Definition.Layout.Elements[i].Position));
                        }
                        break;
                    }
                }
                return positions;
            }
        }
        /// <summary>
        /// Returns the raw second orientation component of each element without unit conversion.
        /// The path builders treat that same component as radians, dividing by 2π and multiplying
        /// by 360.
        /// </summary>
        public List<double> ElementAngles {
            get {
                List<double> angles=new List<double>();
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        angles.Add(loudspeaker.Definition.Sample.Orientation[1]);
                        break;
                    }
                    case SystemDefinitionType.Cluster: {
                        for(int i=0;i<cluster.Definition.Elements.Count;i++) {
                            angles.Add(cluster.Definition.Elements[i].Orientation[1]);
                        }
                        break;
                    }
                    case SystemDefinitionType.Linearray: {
                        for(int i=0;i<linearray.Definition.Layout.Elements.Count;i++) {
                            angles.Add(linearray.Definition.Layout.Elements[i].Orientation[1]);
                        }
                        break;
                    }
                }
                return angles;
            }
        }
        /// <summary>
        /// One flag per element, true when that element's filter bank holds at least one set. The
        /// order matches ElementPositions.
        /// </summary>
        public List<bool> ShowAimLines {
            get {
                List<bool> shadingSettings=new List<bool>();
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        shadingSettings.Add((loudspeaker.Definition.Sample.FilterBank.Sets.Count>0));
                        break;
                    }
                    case SystemDefinitionType.Cluster: {
                        for(int i=0;i<cluster.Definition.Elements.Count;i++) {
                            shadingSettings.Add((cluster.Definition.Elements[i].FilterBank.Sets.Count>0));
                        }
                        break;
                    }
                    case SystemDefinitionType.Linearray: {
                        for(int i=0;i<linearray.Definition.Layout.Elements.Count;i++) {
                            shadingSettings.Add((linearray.Definition.Layout.Elements[i].FilterBank.Sets.Count>0));
                        }
                        break;
                    }
                }
                return shadingSettings;
            }
        }
        public virtual PinPointMode PinpointMode { get { return pinPointMode; } }
        public int PrimaryPinpointIndex { get { return leftPinPoint; } }
        public int SecondaryPinpointIndex { get { return rightPinPoint; } }
        /// <summary>
        /// Throws for anything but a line array, and is zero unless the mode equals the value cast
        /// from 3. Otherwise the splay angle at the left pin point is converted from radians to
        /// degrees and negated, then the tilt is added. A splay of π/36 gives -5 degrees before the
        /// tilt.
        /// </summary>
        public Angle2 PinPointAngle {
            get {
                if(Owner.SystemType != SystemDefinitionType.Linearray) {
                    throw new Exception();
                }
                if(pinPointMode != (PinPointMode)3) {
                    return new Angle2(0d);
                }

                Angle2 ret = new Angle2(-(linearray.Definition.GetSplayAngle(leftPinPoint)/System.Math.PI*180d));
                ret.Add(Start.Vertical);
                return ret;
            }
        }
        /// <summary>
        /// Exposes the parameter object of the active model. The same object receives the records
        /// applied by UpdatePosition, UpdateOrientation and ApplyGllConfiguration.
        /// </summary>
        public override ObjectExtent Extent {
            get {
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker:
                      return loudspeaker.Parameters;
                    case SystemDefinitionType.Cluster:
                      return cluster.Parameters;
                    case SystemDefinitionType.Linearray:
                      return linearray.Parameters;
                    default:
                      throw new Exception("Type not supported: " + Owner.SystemType.ToString());
                }
            }
        }
        public override ISoundProject Session { get { return soundProject; } }
        public override IAudioProject Parent { get { return processor; } }
        /// <summary>
        /// Prefers an adapter over the plugin's splayable system, then a node collection for line
        /// arrays. It returns null otherwise, and this null value reaches the auto-splay builder in
        /// OnAutoSplayRequested.
        /// </summary>
        private s4soas.ISearchContext SystemSource {
            get {
                if(splayableSystem != null) {
                    return new SystemAdapter(splayableSystem);
                }else if(Owner.SystemType == SystemDefinitionType.Linearray) {
                    return new NodeCollection(Target);
                }
                return null;
            }
        }
        #endregion
        #region Action Implementations
        /// <summary>
        /// Forwards line-array data to the plugin-instance GLL model. It is skipped while the
        /// adapter applies its own record and on the legacy path, where externalGll stays null.
        /// </summary>
        private void OnElementsChanged(IEnumerable<Tuple<TimedSample, PropertyChangedEventArgs>> args) {
            if(!suppressGllSync && externalGll != null) {
                externalGll.SetAsciiXglc(linearray.Data);
            }
        }
        /// <summary>
        /// The legacy interface returns bytes plus an encoding, and only the bytes are used. The
        /// plugin-instance path returns the ASCII form instead.
        /// </summary>
        private byte[] GetGllConfiguration() {
            if(configuration != null) {
                byte[] data;
                int encoding;
                configuration.GetGllConfiguration(out data, out encoding);
                return data;
            } else {
                return externalGll.GetAsciiXglc();
            }
        }
        /// <summary>
        /// A scope that can load the plugin info type takes the plugin-instance path; any other
        /// scope falls back to the legacy interface set.
        /// </summary>
        private void LoadPlugin(IGraphicItem model)
        {
            IPluginScope pluginScope = SystemDefinitionService.Current.CreateState(model);
            if (pluginScope.TryLoadTypes(new Type[]{typeof(BRASATRA.Plugin.IPluginInfo)}))
            {
                InitializePluginInstance(pluginScope);
                return;
            }
            InitializeLegacyPlugin(pluginScope);
        }

        /// <summary>
        /// Takes the first plugin instance and injects the undo stack and unit configuration before
        /// reading any model from it. configuration, embeddedGui, mouseHandles and optimizer stay
        /// null on this path, so no optimizer presenter and no mouse-handle wrapper are created.
        /// </summary>
        private void InitializePluginInstance(IPluginScope pluginScope)
        {
            isPluginInstance = true;
            pluginInstance = (BRASATRA.Plugin.IPluginInstance)pluginScope.GetInstances(new Type[]{typeof(BRASATRA.Plugin.IPluginInstance)}, this).First();
            pluginInstance.InjectModel<IUndoStack>(undoStack);
            unitConfiguration = new UnitSystemConfiguration();
            pluginInstance.InjectModel<UnitSystemConfiguration>(unitConfiguration);
            externalGll = pluginInstance.GetModel<IExternalGll>();
            externalPersistence = pluginInstance.GetModel<IExternalPersistence>();
            propertiesController = pluginInstance.CreateController<IExternalPropertiesController>();
            ILegacyExternalGui legacyGui = pluginInstance.CreateGui<ILegacyExternalGui>();
            ILegacyExternalModel legacyModel = pluginInstance.GetModel<ILegacyExternalModel>();
            sourceProperties = legacyModel.SourceProperties;
            pinPoints = legacyModel.LinearrayPinPoints;
            messages = legacyModel.Messages;
            winFormsGui = propertiesController.WinFormsGui;
            autoSplay = legacyGui.AutoSplay;
            reportProvider = legacyModel.ReportProvider;
            heightLimitEditor = legacyGui.HeightLimitEditor;
            // Dispose detaches this handler; it is the only plugin-instance event not routed
            // through sourceProperties.
            externalGll.XglcChanged += new Action(OnXglcChanged);
        }

        /// <summary>
        /// A plugin-side change is always treated as finished, with an encoding of 0 that
        /// HandleGllConfiguration ignores.
        /// </summary>
        private void OnXglcChanged() {
            HandleGllConfiguration(externalGll.GetAsciiXglc(),0, true);
        }

        /// <summary>
        /// The four required interfaces must load together. Each optional interface is probed alone
        /// and added only when supported, then the combined set is checked again before instances
        /// are created. Any failure throws with the assembly path.
        /// </summary>
        private void InitializeLegacyPlugin(IPluginScope pluginScope) {
            List<Type> interfaceSet = new List<Type>(){
                typeof(IMouseHandles),
                typeof(IConfiguration),
                typeof(ISourceProperties),
                typeof(IEmbeddedGui)
            };
            List<Type> optionalInterfaces = new List<Type>();
            optionalInterfaces.Add(typeof(IOptimizerWithFilterExport));
            optionalInterfaces.Add(typeof(ILinearrayPinPoints));
            optionalInterfaces.Add(typeof(IMessages));
            optionalInterfaces.Add(typeof(IAutoSplay));
            optionalInterfaces.Add(typeof(ISplayableSystem));
            optionalInterfaces.Add(typeof(IReportProviderV2));
            optionalInterfaces.Add(typeof(ISignalNetworkController));
            optionalInterfaces.Add(typeof(IOptimizationEngine));
            optionalInterfaces.Add(typeof(IGuiTheme));
            if(!pluginScope.TryLoadTypes(interfaceSet)) {
                throw new Exception("Interface set needed for external sound source dll not supported: " + pluginScope.AssemblyPath);
            }
            foreach(Type t in optionalInterfaces) {
                if(pluginScope.TryLoadTypes(new List<Type>(){t})) {
                    interfaceSet.Add(t);
                }
            }
            if(!pluginScope.TryLoadTypes(interfaceSet)) {
                throw new Exception("Interface set needed for external sound source dll not supported: " + pluginScope.AssemblyPath);
            }
            // The if/else chain stops at the first matching interface. A part that implements
            // several of them fills only the earliest field in this order.
            foreach(object part in pluginScope.GetInstances(interfaceSet,this)) {
                if(part is IMouseHandles) {
                    mouseHandles=(IMouseHandles)part;
                } else if(part is ISourceProperties) {
                    sourceProperties=(ISourceProperties)part;
                } else if(part is IOptimizerWithFilterExport) {
                    optimizer=(IOptimizerWithFilterExport)part;
                } else if(part is ILinearrayPinPoints) {
                    pinPoints=(ILinearrayPinPoints)part;
                } else if(part is IMessages) {
                    messages=(IMessages)part;
                } else if(part is IConfiguration) {
                    configuration=(IConfiguration)part;
                } else if(part is IEmbeddedGui) {
                    embeddedGui=(IEmbeddedGui)part;
                } else if(part is IAutoSplay) {
                    autoSplay=(IAutoSplay)part;
                }
                else if(part is IReportProvider) {
                    reportProvider=(IReportProvider)part;
                }
                else if(part is IHeightLimitEditor) {
                    heightLimitEditor=(IHeightLimitEditor)part;
                } else if(part is ISplayableSystem) {
                    splayableSystem=(ISplayableSystem)part;
                } else if(part is IReportProviderV2) {
                    reportProviderV2=(IReportProviderV2)part;
                } else if(part is ISignalNetworkController) {
                    // The signal network is built over soundProject, which exists because the
                    // constructor calls InitializeNetwork before LoadPlugin. ReadState, Contains
                    // and SaveState rebuild it after state changes.
                    signalNetworkController=(ISignalNetworkController)part;
                    signalNetwork = new SignalNetwork(soundProject);
                    signalNetworkController.SignalNetwork = signalNetwork;
                } else if(part is IOptimizationEngine && @"Tannoy"==((IOptimizationEngine)part).PreferredOptimizationEngineUniqueIdentifier) {
                    usesExternalOptimizer=true;
                }
            }
        }

        /// <summary>
        /// Order is origin, then unit of length, then position and orientation. The roll passed to
        /// the plugin is always 0.
        /// </summary>
        private void SyncSourceProperties() {
            sourceProperties.SetOrigin(Persistence2.OffsetTracker.OffsetX,Persistence2.OffsetTracker.OffsetY, 0d);
            ApplyUnitOfLength();
            sourceProperties.SetPosition(End.X, End.Y, End.Z);
            sourceProperties.SetOrientation(Start.Horizontal.Degrees, Start.Vertical.Degrees, 0d);
        }
        /// <summary>
        /// The legacy path passes the imperial factor for one unit and the suffix. The
        /// plugin-instance path selects the enum value cast from 0 when the suffix is "m", and from
        /// 1 otherwise.
        /// </summary>
        private void ApplyUnitOfLength()
        {
            if(configuration!=null) {
                configuration.SetUnitOfLength(Units2.Units.ToImperialLength(1f),Units2.Units.LengthSuffix);
            } else {
                unitConfiguration.ActiveUnitSystem = Units2.Units.LengthSuffix == "m" ? (BRASATRA.SoundSources.UnitSystem)0 : (BRASATRA.SoundSources.UnitSystem)1;
            }
        }

        /// <summary>
        /// The proxy is given the legacy configuration together with the plugin's handles.
        /// </summary>
        private void WrapMouseHandles() {
            if(mouseHandles!=null) {
                mouseHandles = new MouseHandlesAdapter(mouseHandles,configuration);
            }
        }

        /// <summary>
        /// Detaches every handler attached by the constructor, by InitializeNetwork and by the
        /// plugin-instance load, then disposes the plugin instance. Removing a newly created
        /// delegate works because C# delegates for the same target and method compare equal.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            if(autoSplay!=null) {
                autoSplay.AutoSplayRequested -= new AutoSplayRequestedEvent(OnAutoSplayRequested);
            }
            if(heightLimitEditor != null) {
                heightLimitEditor.SpawnInternalHeightLimitEditor -= new SpawnInternalHeightLimitEditorEvent(ShowHeightLimitEditor);
            }
            if(configuration!=null) {
                configuration.GllConfigurationChanged -= new GllConfigurationChangedEvent(OnGllConfigurationChanged);
            }
            if(externalGll!=null) {
                externalGll.XglcChanged -= new System.Action(OnXglcChanged);
            }
            sourceProperties.LabelChanged-=new SourceLabelChangedEvent(OnLabelChanged);
            sourceProperties.OrientationChanged-=new SourceOrientationChangedEvent(OnOrientationChanged);
            sourceProperties.PositionChanged-=new SourcePositionChangedEvent(OnPositionChanged);
            Changed3-= new System.Action<object, ProjectChangeNotice>(OnHeightLimitsChanged);
            if(pinPoints!=null) {
                pinPoints.PinPointModeChanged-=new PinPointModeChangedEvent(OnPinPointModeChanged);
                pinPoints.PinPointsChanged-=new PinPointsChangedEvent(OnPinPointsChanged);
            }
            Units2.Units.UnitSystemChanged-=new Units2.BoolCallback(OnUnitsChanged);
            Persistence2.OffsetTracker.OffsetChanged-=new System.Action(OnOriginChanged);
            soundProject.Changed-=new System.Action<SoundSourceNetwork.ChangeKind>(OnNetworkChanged);
            if(pluginInstance != null) {
                ((IDisposable)pluginInstance).Dispose();
            }
        }
        /// <summary>
        /// BuildMessages iterates messages directly, so callers check this first.
        /// </summary>
        public bool HasMessages() {
            return messages != null;
        }
        /// <summary>
        /// Converts each plugin message into an item reference; an unknown message type makes
        /// ConvertMessageType throw.
        /// </summary>
        public IList<ItemReference> BuildMessages() {
            List<ItemReference> result = new List<ItemReference>();
            foreach(Message encapsulated in messages.CompleteMessageList) {
                result.Add(new ItemReference(ConvertMessageType(encapsulated.Type),encapsulated.Category,encapsulated.Text));
            }
            return result;
        }
        /// <summary>
        /// Results are cached, keyed on the two offsets and the rotation in degrees. On a miss it
        /// rebuilds the base paths and appends one combined path of all element meshes. Element
        /// orientation components are radians converted to degrees by dividing by 2π and
        /// multiplying by 360, so π/2 becomes 90.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double offsetX, double offsetY, Angle2 rotation) {
            if(cachedPaths == null||cachedX!=offsetX||cachedY!=offsetY||cachedAngle.Degrees!=rotation.Degrees) {
                cachedPaths=base.BuildPaths(offsetX,offsetY,rotation);
                GraphicsPath path = new GraphicsPath();
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker: {
                        TimedSample element = loudspeaker.Definition.Sample;
                        List<Paths.Point3D> degcoords = MeshPathBuilder.BuildWallNodes(element.Definition.Outline);
                        s3.Point3D ori = element.Position;
                        Angle2 rot2d = new Angle2(element.Orientation[0]/ 2d / System.Math.PI * 360d);
                        Angle2 rot3d = new Angle2(element.Orientation[1]/ 2d / System.Math.PI * 360d);
                        List<GraphicsPath> calcs=MeshPathBuilder.BuildOffsetPaths(degcoords,ori,rot2d,rot3d,
                        End,
                        Start.Horizontal,
                        Start.Vertical,
                        offsetX,
                        offsetY,
                        rotation);
                        foreach(GraphicsPath calc in calcs) {
                            path.AddPath(calc,false);
                        }
                    break;
                    }
                    case SystemDefinitionType.Cluster:
                        for(int i=0;i<cluster.Definition.Elements.Count;i++) {
                            TimedSample element2 = cluster.Definition.Elements[i];
                            List<Paths.Point3D> degcoords = MeshPathBuilder.BuildWallNodes(element2.Definition.Outline);
                            s3.Point3D ori = element2.Position;
                            Angle2 rot2d = new Angle2(element2.Orientation[0]/ 2d / System.Math.PI * 360d);
                            Angle2 rot3d = new Angle2(element2.Orientation[1]/ 2d / System.Math.PI * 360d);
                            List<GraphicsPath> calcs=MeshPathBuilder.BuildOffsetPaths(degcoords,ori,rot2d,rot3d,
                            End,
                            Start.Horizontal,
                            Start.Vertical,
                            offsetX,
                            offsetY,
                            rotation);
                            foreach(GraphicsPath calc in calcs) {
                                path.AddPath(calc,false);
                            }
                        }
                    break;
                    case SystemDefinitionType.Linearray:
                        // A line array draws its rigging frame outline translated by the source
                        // placement, then each element's mesh offset by its own position and
                        // angles.
                        List<GraphicsPath> calcs2=MeshPathBuilder.BuildTranslatedPaths(MeshPathBuilder.BuildWallNodes(linearray.Definition.Layout.Rigging.Frame.Outline),End,
                        Start.Horizontal,
                        Start.Vertical,
                        offsetX,
                        offsetY,
                        rotation);
                        foreach(GraphicsPath calc in calcs2) {
                            path.AddPath(calc,false);
                        }
                        for(int i=0;i<linearray.Definition.Layout.Elements.Count;i++) {
                            TimedSample element2 = linearray.Definition.Layout.Elements[i];
                            List<Paths.Point3D> degcoords = MeshPathBuilder.BuildWallNodes(element2.Definition.Outline);
                            s3.Point3D ori = element2.Position;
                            Angle2 rot2d = new Angle2(element2.Orientation[0]/ 2d / System.Math.PI * 360d);
                            Angle2 rot3d = new Angle2(element2.Orientation[1]/ 2d / System.Math.PI * 360d);
                            List<GraphicsPath> calcs3=MeshPathBuilder.BuildOffsetPaths(degcoords,ori,rot2d,rot3d,
                            End,
                            Start.Horizontal,
                            Start.Vertical,
                            offsetX,
                            offsetY,
                            rotation);
                            foreach(GraphicsPath calc in calcs3) {
                                path.AddPath(calc,false);
                            }
                        }
                    break;
                }
                cachedPaths.Add(path);
            }
            return cachedPaths;
        }

        /// <summary>
        /// Draws only the selected element, for highlighting. A loudspeaker's single element counts
        /// as selected whenever MoveTo left the index at zero or above. The cluster and line-array
        /// cases share GetSelectedPaths.
        /// </summary>
        public override List<GraphicsPath> BuildOutline(double offsetX, double offsetY) {
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    if(selectedElement>=0) {
                        List<GraphicsPath> paths = new List<GraphicsPath>();
                        TimedSample seldiarr = loudspeaker.Definition.Sample;
                        Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                        foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                            paths.Add((GraphicsPath)path.Clone());
                        }
                        // The offset vector from the origin to End is projected onto the
                        // horizontal direction to give the x shift, and End.Z gives the y shift.
                        // With End at (5,3), offsets (2,-1) and azimuth 0, tx is 3. Matrix.Rotate
                        // prepends by default, so points are rotated by the tilt before they are
                        // translated.
                        Matrix trL=new Matrix();
                        float tx=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
                        trL.Translate(tx,(float)End.Z);
                        trL.Rotate((float)Start.Vertical.Degrees);
                        foreach(GraphicsPath path in paths) {
                            path.Transform(trL);
                        }
                        return paths;
                    }
                    return new List<GraphicsPath>();
                case SystemDefinitionType.Cluster:
                    IList<TimedSample> clusterElements;
                    clusterElements=cluster.Definition.Elements;
                    return GetSelectedPaths(offsetX,offsetY,clusterElements);
                case SystemDefinitionType.Linearray:
                    IList<TimedSample> arrayElements;
                    arrayElements=linearray.Definition.Layout.Elements;
                    return GetSelectedPaths(offsetX,offsetY,arrayElements);
                default:
                    return new List<GraphicsPath>();
            }
        }

        /// <summary>
        /// An index of -1 or beyond the list yields an empty list; the transform is still built but
        /// touches nothing.
        /// </summary>
        private List<GraphicsPath> GetSelectedPaths(double offsetX,double offsetY,IList<TimedSample> elements) {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if(selectedElement>-1&&selectedElement<elements.Count) {
                TimedSample seldiarr = elements[selectedElement];
                Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                    paths.Add((GraphicsPath)path.Clone());
                }
            }
            Matrix trL=new Matrix();
            float tx=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
            trL.Translate(tx,(float)End.Z);
            trL.Rotate((float)Start.Vertical.Degrees);
            foreach(GraphicsPath path in paths) {
                path.Transform(trL);
            }
            return paths;
        }
        /// <summary>
        /// Line arrays only; other types throw. An empty layout returns an empty list, and
        /// otherwise the outline of the last element is returned under the same transform as the
        /// other drawing methods.
        /// </summary>
        public List<GraphicsPath> GetLastElementPaths(double offsetX,double offsetY) {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if(Owner.SystemType==SystemDefinitionType.Linearray) {
                if(linearray.Definition.Layout.ElementCount>0) {
                    TimedSample seldiarr = linearray.Definition.Layout.Elements[linearray.Definition.Layout.ElementCount-1];
                    Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                    foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                        paths.Add((GraphicsPath)path.Clone());
                    }
                }
                Matrix trL=new Matrix();
                float tx=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
                trL.Translate(tx,(float)End.Z);
                trL.Rotate((float)Start.Vertical.Degrees);
                foreach(GraphicsPath path in paths) {
                    path.Transform(trL);
                }
                return paths;
            }else {
                throw new Exception();
            }
        }

        /// <summary>
        /// The complement of BuildOutline. The loudspeaker is filled only when nothing is selected,
        /// and cluster and line-array elements are filled except the selected index. Outline and
        /// fill together therefore draw each element exactly once. GraphicsPath.Transform mutates
        /// in place, which is why clones are transformed.
        /// </summary>
        public override List<GraphicsPath> BuildFill(double offsetX, double offsetY) {
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    if(selectedElement<0) {
                        List<GraphicsPath> island=new List<GraphicsPath>();
                        TimedSample seldiarr = loudspeaker.Definition.Sample;
                        Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                        foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                            island.Add((GraphicsPath)path.Clone());
                        }
                        Matrix k=new Matrix();
                        float tx=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
                        k.Translate(tx,(float)End.Z);
                        k.Rotate((float)Start.Vertical.Degrees);
                        foreach(GraphicsPath path in island) {
                            path.Transform(k);
                        }
                        return island;
                    }
                    return new List<GraphicsPath>();
                case SystemDefinitionType.Cluster:
                    List<GraphicsPath> paths=new List<GraphicsPath>();
                    IList<TimedSample> clusterElements;
                    clusterElements=cluster.Definition.Elements;
                    for(int i=0;i<clusterElements.Count;i++) {
                        if(i!=selectedElement) {
                            TimedSample seldiarr = clusterElements[i];
                            Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                            foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                                paths.Add((GraphicsPath)path.Clone());
                            }
                        }
                    }
                    Matrix tr=new Matrix();
                    float tx2=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
                    tr.Translate(tx2,(float)End.Z);
                    tr.Rotate((float)Start.Vertical.Degrees);
                    foreach(GraphicsPath path in paths) {
                        path.Transform(tr);
                    }
                    return paths;
                case SystemDefinitionType.Linearray:
                    List<GraphicsPath> paths2=new List<GraphicsPath>();
                    IList<TimedSample> arrayElements;
                    // The line-array frame outline is added untransformed by any element position
                    // or angle; only the shared matrix below moves it.
                    foreach(GraphicsPath path in MeshPathBuilder.BuildOutlinePaths(linearray.Definition.Layout.Rigging.Frame.Outline)) {
                        paths2.Add((GraphicsPath)path.Clone());
                    }
                    arrayElements=linearray.Definition.Layout.Elements;
                    for(int i=0;i<arrayElements.Count;i++) {
                        if(i!=selectedElement) {
                            TimedSample seldiarr = arrayElements[i];
                            Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                            foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                                paths2.Add((GraphicsPath)path.Clone());
                            }
                        }
                    }
                    Matrix t2=new Matrix();
                    float tx3=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
                    t2.Translate(tx3,(float)End.Z);
                    t2.Rotate((float)Start.Vertical.Degrees);
                    foreach(GraphicsPath path in paths2) {
                        path.Transform(t2);
                    }
                    return paths2;
                default:
                    return new List<GraphicsPath>();
            }
        }

        /// <summary>
        /// Draws every element with no selection split. The relative flag affects only the base
        /// paths, while the element paths always get the shared placement transform.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double offsetX, double offsetY, bool relative) {
            List<GraphicsPath> paths =base.BuildPaths(offsetX,offsetY,relative);

            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    TimedSample seldiarr = loudspeaker.Definition.Sample;
                    Angle2 rot3d = new Angle2(seldiarr.Orientation[1]/ 2d / System.Math.PI * 360d);
                    foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr.Definition.Outline,seldiarr.Position,rot3d)) {
                        paths.Add((GraphicsPath)path.Clone());
                    }
                    break;
                case SystemDefinitionType.Cluster:
                    for(int i=0;i<cluster.Definition.Elements.Count;i++) {
                        TimedSample seldiarr2 = cluster.Definition.Elements[i];
                        Angle2 rot3d2 = new Angle2(seldiarr2.Orientation[1]/ 2d / System.Math.PI * 360d);
                        foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr2.Definition.Outline,seldiarr2.Position,rot3d2)) {
                            paths.Add((GraphicsPath)path.Clone());
                        }
                    }
                    break;
                case SystemDefinitionType.Linearray:
                    foreach(GraphicsPath path in MeshPathBuilder.BuildOutlinePaths(linearray.Definition.Layout.Rigging.Frame.Outline)) {
                        paths.Add((GraphicsPath)path.Clone());
                    }
                    for(int i=0;i<linearray.Definition.Layout.Elements.Count;i++) {
                        TimedSample seldiarr2 = linearray.Definition.Layout.Elements[i];
                        Angle2 rot3d2 = new Angle2(seldiarr2.Orientation[1]/ 2d / System.Math.PI * 360d);
                        foreach(GraphicsPath path in MeshPathBuilder.GetTransformedOutline(seldiarr2.Definition.Outline,seldiarr2.Position,rot3d2)) {
                            paths.Add((GraphicsPath)path.Clone());
                        }
                    }
                    break;
            }
            Matrix tr=new Matrix();
            float tx=(float)((End.X-offsetX)*Start.Horizontal.Cosine+(End.Y-offsetY)*Start.Horizontal.Sine);
            tr.Translate(tx,(float)End.Z);
            tr.Rotate((float)Start.Vertical.Degrees);
            foreach(GraphicsPath path in paths) {
                path.Transform(tr);
            }
            return paths;
        }

        /// <summary>
        /// Holds syncRoot so a configuration being applied is not read halfway. Only a loudspeaker
        /// with a positive horizontal angle yields paths, and the degrees are converted to radians,
        /// so 90 becomes π/2. Clusters and line arrays always return an empty list.
        /// </summary>
        public override List<GraphicsPath> GetPathsAt(double offset) {
            lock(syncRoot) {
                double humd = 0d;
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker:
                        humd = loudspeaker.Definition.Sample.Definition.HorizontalAngle;
                        break;
                    case SystemDefinitionType.Cluster:
                        humd = 0d;
                        break;
                    case SystemDefinitionType.Linearray:
                        humd = 0d;
                        break;
                }
                if(humd>0d) {
                    double humRad = humd*System.Math.PI/180d;
                    return GetPathsAt(humRad,offset);
                }
                return new List<GraphicsPath>();
            }
        }
        /// <summary>
        /// The incoming point is moved back by End.Z and then rotated by the negative tilt; this
        /// undoes the Z shift and tilt of the drawing transform. Because Matrix operations prepend,
        /// the translation is applied to the point before the rotation.
        /// </summary>
        public override void MoveTo(PointF location) {
            // Incoming transformation
            Matrix T=new Matrix();
            T.Rotate(-(float)Start.Vertical.Degrees);
            T.Translate(0f,-(float)End.Z);
            PointF[] fn = new PointF[]{ location };
            T.TransformPoints(fn);
            location=fn[0];
            int foundArrEl = -1;
            int nTargets=0;
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    nTargets=1;
                    break;
                case SystemDefinitionType.Cluster:
                    nTargets=cluster.Definition.ElementCount;
                    break;
                case SystemDefinitionType.Linearray:
                    nTargets=linearray.Definition.Layout.ElementCount;
                    break;
            }
            // Every element is tested and a later hit overwrites an earlier one, so the last
            // element containing the point wins. The selection holder is assigned for each hit on
            // the way. A loudspeaker has one target at index 0.
            for(int selElHelp=0;selElHelp<nTargets;selElHelp++) {
                TimedSample selDia = null;
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker:
                        selDia = loudspeaker.Definition.Sample;
                    break;
                    case SystemDefinitionType.Cluster:
                        selDia = cluster.Definition.Elements[selElHelp];
                    break;
                    case SystemDefinitionType.Linearray:
                        selDia = linearray.Definition.Layout.Elements[selElHelp];
                    break;
                }
                Angle2 rot3d = new Angle2(selDia.Orientation[1]/ 2d / System.Math.PI * 360d);
                foreach(GraphicsPath gp in MeshPathBuilder.GetTransformedOutline(selDia.Definition.Outline,selDia.Position,rot3d)) {
                    if(Paths.GeometryMath.IsPointInPolygon(location, gp.PathPoints)) {
                        foundArrEl=selElHelp;
                    }
                }
                if(foundArrEl==selElHelp) {
                    selectionHolder.Assign(selDia);
                }

            }
            // A click that hits no element clears the external selection and stores -1.
            if(foundArrEl==-1) {
                selectionHolder.Clear();
            }
            selectedElement=foundArrEl;
        }
        /// <summary>
        /// Returns the live model object held in the field, so later changes to the model show
        /// through the returned value.
        /// </summary>
        public override object Snapshot() {
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    return loudspeaker;
                case SystemDefinitionType.Cluster:
                    return cluster;
                case SystemDefinitionType.Linearray:
                    return linearray;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Position or height flags re-push the position, and a tilt flag re-pushes the
        /// orientation, before the base class is notified.
        /// </summary>
        public override void OnProjectChanged(object originator, Option type, js stage) {
            if(type.HasFlag(Option.PositionChanged) || type.HasFlag(Option.HeightChanged)) {
                UpdatePosition();
            }
            if(type.HasFlag(Option.TiltChanged)) {
                UpdateOrientation();
            }
            js stage2=stage;
            if(IsLiveUpdate(type,stage)) {
                stage2=js.Drag;
            }
            base.OnProjectChanged(originator,type,stage2);
        }
        /// <summary>
        /// Plugin-instance changes that are not finished drags are reported as drag stages. The
        /// comparison with AzimuthChanged is exact equality, so AzimuthChanged combined with
        /// Intermediate still counts as live.
        /// </summary>
        private bool IsLiveUpdate(Option type,js stage) {
            return isPluginInstance&&stage!=js.FinishedDragging&&type!=Option.AzimuthChanged;
        }
        /// <summary>
        /// Keys are the prefix plus ".DLLData" and ".AutosplaySettings"; with prefix "C" the plugin
        /// blob lands under "C.DLLData", which Contains and SaveState read back.
        /// </summary>
        public override void WriteState(Persistence2.IValueStore store,string prefix) {
            base.WriteState(store,prefix);
            store.SetValue(prefix+".DLLData",GetDllData());
            Effects.Save(store,prefix+".AutosplaySettings");
            SaveNetworkState(store, prefix);
        }
        /// <summary>
        /// The legacy path reads the configuration bytes, and the plugin-instance path reads the
        /// persistence state.
        /// </summary>
        private byte[] GetDllData() {
            if(configuration!=null) {
                return configuration.GetConfiguration();
            } else {
                return externalPersistence.GetState();
            }
        }
        /// <summary>
        /// A missing DLLData key passes an empty array to the plugin. After loading, the host's own
        /// position and orientation are pushed back to the model and the plugin.
        /// </summary>
        public override void ReadState(Persistence2.IValueStore store,string prefix) {
            base.ReadState(store,prefix);
            // The orientation handler is detached while the plugin state loads, so orientation
            // values the plugin reports during loading do not overwrite Start.
            sourceProperties.OrientationChanged-=new SourceOrientationChangedEvent(OnOrientationChanged);
            SetDllData(store.GetValue(prefix+".DLLData",new byte[]{}));
            sourceProperties.OrientationChanged+=new SourceOrientationChangedEvent(OnOrientationChanged);
            Effects.Load(store,prefix+".AutosplaySettings");
            UpdatePosition();
            UpdateOrientation();
            LoadFrom(store, prefix);
            // The loaded state replaces the network contents, so the plugin gets a new
            // SignalNetwork over the current sound project.
            if(signalNetworkController!=null) {
                signalNetwork = new SignalNetwork(soundProject);
                signalNetworkController.SignalNetwork = signalNetwork;
            }
            if(optimizerPresenter!=null) {
                optimizerPresenter.Optimizer=this;
            }
        }
        /// <summary>
        /// Only the legacy configuration supplies report rows; the plugin-instance path always gets
        /// an empty table.
        /// </summary>
        public List<TableRow> GetReportTable() {
            if(configuration!=null) {
                return configuration.CreateReportTable();
            } else {
                return new List<TableRow>();
            }
        }
        /// <summary>
        /// Key codes pass through as integers, and the key is dropped when there is no embedded
        /// legacy GUI.
        /// </summary>
        public void SendKeyToGui(System.Windows.Forms.Keys keyCode) {
            if(embeddedGui != null) {
                embeddedGui.SendKey((int)keyCode);
            }
        }
        public override bool Contains(ISoundSourceItem orig) {
            ExternalSourceAdapter armOrig=(orig as ExternalSourceAdapter);
            // Only another adapter for the same source can be merged; anything else returns false
            // and changes nothing.
            if(armOrig == null || armOrig.Owner.Source.CompareTo(Owner.Source)!=0){
                return false;
            }
            // Height and tilt are taken over before base.Contains. Tilt is copied rather than
            // shared.
            End.Z=armOrig.End.Z;
            Start.Vertical=armOrig.Start.Vertical.Copy();
            // The base merge runs after height and tilt are set. The plugin blob and network state
            // are then copied from the other adapter.
            base.Contains(orig);
            Persistence2.PropertyStore temp=new Persistence2.PropertyStore();
            // The plugin state travels through a temporary bag under the prefix "C", the same key
            // layout WriteState writes.
            armOrig.WriteState(temp,"C");
            SetDllData(temp.GetValue("C.DLLData",new byte[]{}));
            LoadFrom(temp, "C");
            // The change is reported as a copied source with no stage; the network, optimizer link
            // and placement are then refreshed.
            OnProjectChanged(null, Option.SourceCopied, js.None);
            if(signalNetworkController != null) {
                signalNetwork = new SignalNetwork(soundProject);
                signalNetworkController.SignalNetwork = signalNetwork;
            }
            if(optimizerPresenter!=null) {
                optimizerPresenter.Optimizer=this;
            }
            Refresh();
            UpdatePosition();
            UpdateOrientation();
            return true;
        }
        /// <summary>
        /// Creates a full new adapter with the same dependencies, so the constructor reloads the
        /// plugin and rebuilds every model. Position is applied before orientation, each followed
        /// by its update.
        /// </summary>
        public override object SaveState() {
            ExternalSourceAdapter ret=new ExternalSourceAdapter(Owner as LibrarySystemItem, metrics, settings, displaySettings, network, selectionHolder, undoStack, projectFactory, networkSessionFactory, transactionFactory, sessionFactory, scopeFactory, guiFramework, dataSourceFactory, mapColorCalculatorFactory, mapPositionCalculatorFactory, nodeCalculatorFactory, splineCalculatorFactory, permissionCheck, fileDialogFactory, dialogService);
            ret.End = End.Clone();
            ret.UpdatePosition();
            ret.Start = Start.Clone();
            ret.UpdateOrientation();
            ret.Label = Label;
            // Plugin and network state travel through a temporary bag under prefix "C", using the
            // key layout WriteState produces.
            Persistence2.PropertyStore temp=new Persistence2.PropertyStore();
            WriteState(temp,"C");
            ret.SetDllData(temp.GetValue("C.DLLData",new byte[]{}));
            ret.LoadFrom(temp, "C");
            if(ret.signalNetworkController!=null) {
                ret.signalNetwork = new SignalNetwork(ret.soundProject);
                ret.signalNetworkController.SignalNetwork = ret.signalNetwork;
            }
            if(ret.optimizerPresenter!=null) {
                ret.optimizerPresenter.Optimizer=ret;
            }
            ret.Refresh();
            return ret;
        }
        /// <summary>
        /// The counterpart of GetDllData: the same branch selects which plugin object receives the
        /// blob.
        /// </summary>
        private void SetDllData(byte[] inargs) {
            if(configuration!=null) {
                configuration.SetConfiguration(inargs);
            } else {
                externalPersistence.SetState(inargs);
            }
        }
        /// <summary>
        /// True when any element has more than one output, or any filter set of any element routes
        /// to more than one target. An unknown system type leaves the list empty and returns false.
        /// </summary>
        public bool HasMultipleOutputs() {
            IList<TimedSample> allElements=new List<TimedSample>();
            switch (Owner.SystemType)
            {
                case SystemDefinitionType.Loudspeaker:
                    allElements.Add(loudspeaker.Definition.Sample);
                    break;
                case SystemDefinitionType.Cluster:
                    allElements=cluster.Definition.Elements;
                    break;
                case SystemDefinitionType.Linearray:
                    allElements=linearray.Definition.Layout.Elements;
                    break;
            }
            foreach(TimedSample element in allElements) {
                if(element.Definition.Outputs.Count>1) {
                    return true;
                }
                if(element.FilterBank.Sets.Any(set => set.Routing.Targets.Count>1)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Intermediate moves carry the Intermediate flag and a finished drag carries none. Anchor
        /// drags set the position. Envelope drags set the azimuth from the vector from End to the
        /// pointer, then add the correction that the constraint mode measures along the handle
        /// segment.
        /// </summary>
        protected override void OnDragged(object change, double posX, double posY, bool rotFixX, PointConstraint mode, js stage) {
            Option changeType = (stage == js.FinishedDragging) ? Option.None : Option.Intermediate;
            if(change == (object)Anchor) {
                End.X = posX;
                End.Y = posY;
                UpdatePosition();
                OnProjectChanged(Anchor.ResolveTag(),Option.PositionChanged | changeType, stage);
            } else if(change == (object)Envelope) {
                Start.Horizontal.Radians = Angle2.Atan2(posX - End.X, posY - End.Y);
                UpdateDirection();
                Start.Horizontal.Degrees += PointConstraint.MeasureVector(mode,new Persistence2.Segment[]{
                    new Persistence2.Segment(new PointF((float)End.X, (float)End.Y),
                    new PointF((float)((DraggableHandle)Envelope).X,(float)((DraggableHandle)Envelope).Y))
                }, Alignment2.Right).Degrees;
                UpdateOrientation();
                OnProjectChanged(Envelope.ResolveTag(),Option.AzimuthChanged | changeType, stage);
            }
        }
        public override IEnumerable<EventRunner.Point3D> GetKeys() {
            return SystemGeometry.GetPointsByType(this);
        }
        /// <summary>
        /// Only plugin-instance sources create undo checkpoints here, on the undo stack injected
        /// into the plugin.
        /// </summary>
        public override void Commit() {
            if(isPluginInstance) {
                undoStack.CreateCheckpoint();
            }
        }
        /// <summary>
        /// The dialog edits a copy of the limits. They are written back, remembered as the last
        /// used limits, validated and announced only when the user confirms with OK and the values
        /// differ.
        /// </summary>
        private void ShowHeightLimitEditor() {
            HeightLimitsBySourceForm w;
            w = new HeightLimitsBySourceForm();
            w.Text = String.Format(mr.TitleFormHeightLimitsBySource, Label);
            ScaleLimits limitsBuffer = new ScaleLimits();
            Layer.CopyTo(limitsBuffer);
            w.HeightLimits = limitsBuffer;
            if(w.ShowDialog() == System.Windows.Forms.DialogResult.OK && !w.HeightLimits.IsEqualTo(Layer)) {
                w.HeightLimits.CopyTo(Layer);
                MainForm.Settings2.LastUpperHeightLimit = w.HeightLimits.UpperLimit;
                MainForm.Settings2.LastLowerHeightLimit = w.HeightLimits.LowerLimit;
                Validate();
                OnProjectChanged(this, Option.HeightLimitChanged, js.FromGUI);
            }
        }
        /// <summary>
        /// Reacts only to height-limit changes and only when the plugin accepts messages. Each
        /// violation becomes one message with category "HeightLimit" and the type cast from 2,
        /// which ConvertMessageType maps to End.
        /// </summary>
        private void OnHeightLimitsChanged(object sender, ProjectChangeNotice e) {
            if(e.ChangeType != Option.HeightLimitChanged) {
                return;
            }
            if(messages==null) {
                return;
            }
            List<FilterCondition> violations = Segments;
            externalMessages.Clear();
            foreach(FilterCondition vio in violations) {
                Message message = new Message() {
                    Category="HeightLimit",
                    Type=(MessageType)2,
                    Text=FocusNote.BuildMessage(vio,this)
                };
                externalMessages.Add(message);
            }
            messages.ExternalMessages=externalMessages;
        }
        /// <summary>
        /// SystemSource is null for a cluster or loudspeaker without a splayable-system part, and
        /// that null value is passed on as is.
        /// </summary>
        private void OnAutoSplayRequested() {
            new TiltLineBuilder(SoundScene.Current, SystemSource, Effects, new s4fgwi.WinFormsAutoSplayViewFactory()).Show();
        }
        /// <summary>
        /// The session is created once under networkSyncRoot and subscribed for changes. The
        /// "Network" property notice fires on every call, even when the session already existed.
        /// </summary>
        private void InitializeNetwork(s4si.SignalContext template) {
            lock(networkSyncRoot) {
                if(soundProject==null) {
                    soundProject = networkSessionFactory.CreateSession(processor, template);
                    soundProject.Changed += new System.Action<SoundSourceNetwork.ChangeKind>(OnNetworkChanged);
                }
            }
            OnPropertyChanged("Network");
        }
        /// <summary>
        /// Ignored without an optimizer. Filter-set changes send a new list copied from the project
        /// names, and active-selection changes send the project version.
        /// </summary>
        private void OnNetworkChanged(SoundSourceNetwork.ChangeKind change) {
            if(optimizer==null) {
                return;
            }
            if(change.HasFlag(SoundSourceNetwork.ChangeKind.FilterSetsChanged)) {
                ((IOptimizer)optimizer).FilterSets = new List<Tuple<ulong,string>>(soundProject.Names);
            }
            if(change.HasFlag(SoundSourceNetwork.ChangeKind.ActiveSelectionChanged)) {
                ((IOptimizer)optimizer).SelectedSet = soundProject.Version;
            }
        }
        /// <summary>
        /// The host position is rotated a quarter turn clockwise before it is applied to the model.
        /// The plugin always receives the unrotated host coordinates.
        /// </summary>
        private void UpdatePosition() {
            Record nvXGLC;
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    nvXGLC = loudspeaker.Definition.WithPosition(GeometryExtensions.RotateQuarterCw(new s3.Point3D(End.X,End.Y,End.Z)));
                    loudspeaker.Parameters.Apply(nvXGLC);
                    break;
                case SystemDefinitionType.Cluster:
                    nvXGLC = cluster.Definition.WithPosition(GeometryExtensions.RotateQuarterCw(new s3.Point3D(End.X,End.Y,End.Z)));
                    cluster.Parameters.Apply(nvXGLC);
                    break;
                case SystemDefinitionType.Linearray:
                    nvXGLC = linearray.Definition.WithPosition(GeometryExtensions.RotateQuarterCw(new s3.Point3D(End.X,End.Y,End.Z)));
                    ApplyLinearrayRecord(nvXGLC);
                    break;
            }
            sourceProperties.SetPosition(End.X, End.Y, End.Z);
        }
        /// <summary>
        /// Wraps the apply in suppressGllSync, so element changes it causes are not forwarded to
        /// the plugin by OnElementsChanged.
        /// </summary>
        private void ApplyLinearrayRecord(Record value) {
            suppressGllSync=true;
            linearray.Parameters.Apply(value);
            suppressGllSync=false;
        }
        /// <summary>
        /// Orientation goes to the model as a degree vector of azimuth, tilt and rotation, and the
        /// plugin receives the same three values.
        /// </summary>
        private void UpdateOrientation() {
            Record nvXGLC;
            switch(Owner.SystemType) {
                case SystemDefinitionType.Loudspeaker:
                    nvXGLC = loudspeaker.Definition.WithOrientation(new s3.Vector3(Start.Horizontal.Degrees, Start.Vertical.Degrees, Start.Rotation.Degrees));
                    loudspeaker.Parameters.Apply(nvXGLC);
                    break;
                case SystemDefinitionType.Cluster:
                    nvXGLC = cluster.Definition.WithOrientation(new s3.Vector3(Start.Horizontal.Degrees, Start.Vertical.Degrees, Start.Rotation.Degrees));
                    cluster.Parameters.Apply(nvXGLC);
                    break;
                case SystemDefinitionType.Linearray:
                    nvXGLC = linearray.Definition.WithOrientation(new s3.Vector3(Start.Horizontal.Degrees, Start.Vertical.Degrees, Start.Rotation.Degrees));
                    ApplyLinearrayRecord(nvXGLC);
                    break;
            }
            sourceProperties.SetOrientation(Start.Horizontal.Degrees, Start.Vertical.Degrees, Start.Rotation.Degrees);
        }
        /// <summary>
        /// Takes the same lock as GetPathsAt, so drawing never reads a half-applied
        /// configuration.
        /// </summary>
        private void ApplyGllConfiguration(byte[] NGLC) {
            lock(syncRoot) {
                Record NXLG;
                // An unknown system type returns without applying anything.
                switch(Owner.SystemType) {
                    case SystemDefinitionType.Loudspeaker:
                        NXLG=loudspeaker.Definition.WithConfiguration(NGLC);
                        loudspeaker.Parameters.Apply(NXLG);
                        break;
                    case SystemDefinitionType.Cluster:
                        NXLG=cluster.Definition.WithConfiguration(NGLC);
                        cluster.Parameters.Apply(NXLG);
                        break;
                    case SystemDefinitionType.Linearray:
                        NXLG=linearray.Definition.WithConfiguration(NGLC);
                        ApplyLinearrayRecord(NXLG);
                        break;
                    default:
                        return;
                }
            }
        }
        /// <summary>
        /// Events without configuration bytes are ignored.
        /// </summary>
        private void OnGllConfigurationChanged(object sender,GllConfigurationChangedEventArgs e) {
            if(e.Configuration!=null) {
                HandleGllConfiguration(e.Configuration,e.Encoding, e.Finished);
            }
        }
        /// <summary>
        /// Unfinished changes carry the Intermediate flag. The stage is the value cast from 8 only
        /// for a finished legacy change, and the value cast from 3 otherwise. The encoding is not
        /// used.
        /// </summary>
        private void HandleGllConfiguration(byte[] array,int encoding, bool finished) {
            Option type=finished ? Option.ConfigurationChanged : Option.ConfigurationChanged | Option.Intermediate;
            js stage=(js)((finished && !isPluginInstance)?8:3);
            ApplyGllConfiguration(array);
            OnProjectChanged(this,type,stage);
        }
        private void OnLabelChanged(object sender, SourceLabelChangedEventArgs e) {
            OnProjectChanged(this,Option.LabelChanged,js.FromGUI);
        }
        /// <summary>
        /// A 0.0001-degree tolerance decides which flags are raised. When either angle differs,
        /// both are copied, so a plugin azimuth of 10.00005 against 10 changes nothing on its own.
        /// The plugin's roll is not read.
        /// </summary>
        private void OnOrientationChanged(object sender,SourceOrientationChangedEventArgs e) {
            Option dif=Option.None;
            if(System.Math.Abs(Start.Horizontal.Degrees-e.Hor)>0.0001) {
                dif|=Option.AzimuthChanged;
            }
            if(System.Math.Abs(Start.Vertical.Degrees-e.Ver)>0.0001) {
                dif|=Option.TiltChanged;
            }
            if(dif!=Option.None) {
                Start.Horizontal.Degrees=e.Hor;
                Start.Vertical.Degrees=e.Ver;
                UpdateOrientation();
                OnProjectChanged(sender,dif,js.FromGUI);
            }
        }
        /// <summary>
        /// Flags use the 0.0001 tolerance, but the copy uses exact inequality. A difference smaller
        /// than the tolerance still updates End and notifies with no change flags. Validate runs
        /// after the notification.
        /// </summary>
        private void OnPositionChanged(object sender, SourcePositionChangedEventArgs e) {
            Option dif=(System.Math.Abs(End.X-e.X)>0.0001 || System.Math.Abs(End.Y-e.Y)>0.0001) ? Option.PositionChanged : Option.None;
            dif=System.Math.Abs(End.Z-e.Z)>0.0001 ? dif|Option.HeightChanged : dif;
            if(End.X!=e.X||End.Y!=e.Y||End.Z!=e.Z) {
                End.X=e.X;
                End.Y=e.Y;
                End.Z=e.Z;
                UpdatePosition();
                OnProjectChanged(sender,dif, js.FromGUI);
                Validate();
            }
        }
        /// <summary>
        /// The mode is cached for PinPointAngle and PinpointMode before listeners are told.
        /// </summary>
        private void OnPinPointModeChanged(PinPointMode p) {
            pinPointMode=p;
            OnProjectChanged(this, Option.PinPointsChanged, js.FromGUI);
        }
        /// <summary>
        /// Both indices are replaced together before listeners are told.
        /// </summary>
        private void OnPinPointsChanged(int left, int right) {
            leftPinPoint=left;
            rightPinPoint=right;
            OnProjectChanged(this, Option.PinPointsChanged, js.FromGUI);
        }
        /// <summary>
        /// The metric argument is not read. Units are reapplied to the plugin, and the change is
        /// announced as a height-limit change.
        /// </summary>
        private void OnUnitsChanged (bool metric) {
            ApplyUnitOfLength();
            OnProjectChanged(this, Option.HeightLimitChanged, js.None);
        }
        private void OnOriginChanged() {
            sourceProperties.SetOrigin(Persistence2.OffsetTracker.OffsetX, Persistence2.OffsetTracker.OffsetY, 0d);
        }
        /// <summary>
        /// Maps the three known message types to alignments and throws for any other value.
        /// </summary>
        private static TextAlignment ConvertMessageType(MessageType injected) {
            switch(injected) {
                    case (MessageType)2: return TextAlignment.End;
                    case (MessageType)0: return TextAlignment.Start;
                    case (MessageType)1: return TextAlignment.Middle;
                    default: throw new Exception(string.Format("Unknown message type: {0}", injected));
                }
        }
        /// <summary>
        /// Air conditions reach only the legacy configuration; the plugin-instance path ignores
        /// them.
        /// </summary>
        internal void SetAirProperties(double temperature, double airPressure, double humidity, double windVelocity) {
            if(configuration!=null) {
                configuration.SetAirProperties(temperature,airPressure,humidity,windVelocity);
            }
        }
        #region utility
        /// <summary>
        /// Each assignment raises ActiveUnitSystemChanged, even when the value is unchanged.
        /// </summary>
        private class UnitSystemConfiguration : ICommonGuiConfiguration {
            private BRASATRA.SoundSources.UnitSystem activeUnitSystem;
            public BRASATRA.SoundSources.UnitSystem ActiveUnitSystem {
                get { return activeUnitSystem; }
                set { activeUnitSystem = value; EventRunner.EventRaiser.Raise(ActiveUnitSystemChanged); }
            }
            public event System.Action ActiveUnitSystemChanged;
        }
        #endregion
        #endregion
        #endregion
    }
}
