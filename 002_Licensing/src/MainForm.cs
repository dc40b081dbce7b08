/*
 * Runs the application's main window. The constructor builds the sound scene, the undo history,
 * the mapping toolbar and the docked tool windows in a fixed order, because later steps use what
 * earlier ones created. It then wires scene, settings and menu events back to handlers in this
 * class. Level hooks set on SoundScene read the mapping frequency, bandwidth and weighting cached
 * in fields, and settings changes keep those fields current. Projects come in through OpenProject,
 * LoadProject and OnProjectLoaded and go out through SaveProject, with ConfirmSaveChanges guarding
 * paths that would discard edits. Load, Shown, FormClosing and FormClosed run in that order;
 * FormClosed saves GUI settings and hands ShutDown to the undo history, which disposes the scene
 * and detaches the static settings events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using TELVETIX.SB.Base;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// The main form with the top view, as well as the menu and all tool windows.
    /// </summary>
    internal sealed class MainForm : Form
    {
        /// <summary>
        /// Parameterless callback type used for the mapping refresh, the recalculation request and
        /// the undo history's Undo and Redo method groups that ApplyHistoryStep receives.
        /// </summary>
        public delegate void RefreshCallback();

        /// <summary>
        /// Static so that static members such as ProductTitle, IsProjectFile, ShowHelp and
        /// DrawWatermark can reach it. It is null until a MainForm constructor has run, so those
        /// members need a constructed form first, and each new form replaces it.
        /// </summary>
        private static IProjectSettings _product;
        /// <summary>
        /// Holds RefreshMapping of the latest form. It is exposed as OriginChanged, invoked after
        /// the options dialog closes and cleared by ResetStaticState, which is why
        /// ShowOptionsDialog tests it for null.
        /// </summary>
        private static RefreshCallback _refreshCallback;
        /// <summary>
        /// Set in CreateToolWindows from the context's ProgressReporter and handed to each
        /// OptionsForm; being static, it is cleared by ResetStaticState.
        /// </summary>
        private static IValueSource _optionsSource;
        /// <summary>
        /// Supplies the local server through Result, read once in the constructor; the job is
        /// driven only through StartSimulationJob and StopSimulationJob.
        /// </summary>
        private readonly ISimulationJob _simulationJob;
        /// <summary>
        /// Observable holders shared with the views. The primary one goes to the scene, top view,
        /// rigging view, object properties, container and StaticState; the secondary one goes only
        /// to the container; the tertiary one goes to object properties and the container.
        /// </summary>
        private readonly IValueHolder3 _primaryValue;
        private readonly IValueHolder3 _secondaryValue;
        private readonly IValueHolder3 _tertiaryValue;
        /// <summary>
        /// Its ReadState result is the filter dock window. Apart from _filterContent, the window is
        /// fetched through ReadState each time it is needed, for docking, layout loading and menu
        /// tags.
        /// </summary>
        private readonly PreviewController _filterPreviewController;
        private readonly DockContent _globalFilterContent;
        private readonly DockContent _filterContent;
        /// <summary>
        /// Guards writes to the window title and to the input-voltage status label;
        /// UpdateInputVoltageLabel runs through the UI dispatcher and takes the same lock.
        /// </summary>
        private readonly object _titleLock;
        private readonly WindowLayoutStore _windowLayouts;
        /// <summary>
        /// Maintains the recent-files entries under recentFilesToolStripMenuItem, stored under the
        /// key "LastFile" and capped at MaxLastFiles; OnSettingsSaving writes them back.
        /// </summary>
        private readonly DropDownMenuRange _recentFiles;
        /// <summary>
        /// Mirrors Settings2.MappingSettingsMappingOn for the views. It must exist before
        /// CreateToolWindows because the container receives it there.
        /// </summary>
        private readonly ChangeNotifyingFlag _mappingOnFlag;
        private readonly SystemDefinitionService _systemDefinitionService;
        private readonly IPayloadReader _statusView;
        private readonly s4syno.LocalQueryServer _server;
        private readonly SystemDefinitionConverter _systemDefinitionConverter;
        private readonly IKeyLookup _keyLookup;
        /// <summary>
        /// Created right after CreateToolWindows because it needs _context.PageSources and the
        /// mapping toolbar; ShutDown disposes it first.
        /// </summary>
        private readonly SoundSourcesChangeWatcher _soundSourcesWatcher;
        private readonly IDisplayable _cultureSelector;
        /// <summary>
        /// Wraps ShowOptionsDialog so views created later can open the options dialog on a chosen
        /// subpage without a reference to this form.
        /// </summary>
        private readonly ActionForwarder _optionsForwarder;
        /// <summary>
        /// The status editor's view content as a control; it sits in the status strip and its
        /// visibility decides whether the separator label beside it shows.
        /// </summary>
        private readonly Control _statusControl;

        private TopViewDock _topView;
        private DistributionView _distributionView;
        private ObjectPropertiesDock _objectProperties;
        private ProjectPropertiesPanel _projectProperties;
        private RiggingViewDock _riggingView;
        private DockContent _secondaryProperties;
        private FrequencyResponseView _frequencyResponse;
        private LevelsViewDock _levelsView;
        private TimeOfArrivalPanel _timeOfArrival;
        private DockContent _sideView;
        /// <summary>
        /// Root object resolved from the container in CreateToolWindows. Most menu actions create
        /// their controllers and dialogs through it, so nothing that touches it may run before that
        /// call.
        /// </summary>
        private CalculationContext _context;
        /// <summary>
        /// True when the secondary properties window was hidden by this code rather than by the
        /// user; OnSecondaryPropertiesDockStateChanged clears the stored setting only while it is
        /// false.
        /// </summary>
        private bool _secondaryPropertiesClosed;
        /// <summary>
        /// Cached copies of the mapping bandwidth, frequency and weighting settings that the level
        /// hooks read for each sample; OnSettingsPropertyChanged refreshes each when its setting
        /// changes.
        /// </summary>
        private int _bandwidth;
        private double _frequency;
        private int _weighting;
        private MappingSettingsToolbar _mappingToolbar;
        private SoundScene _scene;
        private bool _topViewActive;
        /// <summary>
        /// Toggled by the reset-layout menu item. When true at close, SaveGuiSettings resets the
        /// GUI settings instead of storing the current layout.
        /// </summary>
        private bool _resetLayoutRequested;
        /// <summary>
        /// Project undo history. RequestRecalculation calls its Start, loading and shutdown run
        /// through its Execute, and IsRunning is switched around long operations.
        /// </summary>
        private Persistence2.UndoHistory _dispatcher;
        private IWindowOwner _windowOwner;
        private s4sy.ILocalServer _localServer;
        /// <summary>
        /// Menu items built by the latest OnViewMenuOpening, kept so the next opening can detach
        /// their Click handlers and remove them before rebuilding.
        /// </summary>
        private List<ToolStripMenuItem> _layoutMenuItems;
        private List<ToolStripMenuItem> _removeLayoutMenuItems;
        private List<ToolStripMenuItem> _replaceLayoutMenuItems;
        private AudioCoverage.WindsorAppContainer _container;
        /// <summary>
        /// Set when FormClosed begins; OnFormClosing then cancels any later close request.
        /// </summary>
        private bool _closing;

        private static SplashForm _splash;
        /// <summary>
        /// Holds RequestRecalculation once CreateDispatcher has run; exposed as UpdateCallback and
        /// cleared by ResetStaticState.
        /// </summary>
        private static RefreshCallback _updateCallback;
        private ChartRangeManager _colorLegend;

        private IContainer components;
        private ToolStripContainer toolStripContainer1;
        private StatusStrip _statusStrip;
        private MenuStrip menuStripMainMenu;
        private SavedLayoutDockPanel dockPanel;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveasToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem newProjectToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem undoToolStripMenuItem;
        private ToolStripMenuItem redoToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutTELVETIXFocus2ToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem scaleToFitToolStripMenuItem;
        private ToolStripMenuItem selectNextObjectToolStripMenuItem;
        private ToolStripMenuItem selectPreviousObjectToolStripMenuItem;
        private ToolStripSeparator toolStripSeparatorBelowFloatShowHide;
        private ToolStripMenuItem resetLayoutToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabelLeft;
        private ToolStripStatusLabel _toolStripStatusLabelMessagesToolbarViewSeparator;
        private ToolStripMenuItem changeSystemToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem importSystemDefinitionFileToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem viewProjectPropertiesToolStripMenuItem;
        private ToolStripMenuItem viewAudienceZonePropertiesToolStripMenuItem;
        private ToolStripMenuItem secondaryPropertiesToolStripMenuItem;
        private ToolStripMenuItem addLinearrayToolStripMenuItem;
        private ToolStripMenuItem moveActiveSourcesToolStripMenuItem;
        private ToolStripMenuItem transmitFIRToLakeControllerToolStripMenuItem;
        private ToolStripMenuItem transmitVirtualEQFIRToArminiaToolStripMenuItem;
        private ToolStripMenuItem snapSoundSourceToUpperHeightLimit;
        private ToolStripMenuItem snapSoundSourceToLowerHeightLimit;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem arrayPresetsToolStripMenuItem;
        private ToolStripMenuItem autoSplayToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem jArrayToolStripMenuItem;
        private ToolStripMenuItem linedToolStripMenuItem;
        private ToolStripMenuItem curvedToolStripMenuItem;
        private LogoPanel _panelLogo;
        private ToolStripMenuItem viewDistributionGraphToolStripMenuItem;
        private ToolStripMenuItem recentFilesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem viewRiggingToolStripMenuItem;
        private ToolStripMenuItem viewFrequencyToolStripMenuItem;
        private ToolStripMenuItem viewLevelToolStripMenuItem;
        private ToolStripMenuItem windowLayoutsInEineTextdateiSpeichernToolStripMenuItem;
        private SaveFileDialog windowLayoutsInTextdateiSpeichernFileDialog;
        private ToolStripMenuItem storeLayoutToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabelMouseSPL;
        private ToolStripMenuItem viewFilterMenuItem;
        private ToolStripSeparator toolStripMenuItemLayoutSeparatorEnd;
        private ToolStripSeparator toolStripMenuItem11;
        private ToolStripMenuItem removeWindowLayoutToolStripMenuItem;
        private ToolStripMenuItem replaceToolStripMenuItem;
        private ToolStripMenuItem exportPictureToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem exportDistributionGraphToolStripMenuItem;
        private ToolStripMenuItem exportRiggingViewToolStripMenuItem;
        private ToolStripMenuItem exportFrequencyResponseToolStripMenuItem;
        private ToolStripMenuItem exportLevelViewToolStripMenuItem;
        private ToolStripMenuItem exportTopViewToolStripMenuItem;
        private ToolStripMenuItem exportSideViewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private SaveFileDialog saveImageFileDialog;
        private ToolStripMenuItem createReportMenuItem;
        private ToolStripMenuItem exportXldMenuItem;
        private ToolStripMenuItem viewTimeOfArrivalMenuItem;
        private ToolStripMenuItem exportTimeOfArrivalToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem moveOriginToolStripMenuItem;
        private ToolStripMenuItem viewGlobalFilterMenuItem;
        private ToolStripMenuItem exportFilterToolStripMenuItem;
        private ToolStripMenuItem exportGlobalFilterToolStripMenuItem;
        private ToolTip toolTip;
        private ToolStripMenuItem propertieshiddenToolStripMenuItem;
        private ToolStripMenuItem indexToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem telvetixFocusWebsiteToolStripMenuItem;
        private ToolStripMenuItem signUpForNewsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripMenuItemSeparatorGLLPresets;
        private ToolStripMenuItem aboutSYSTEMNAMEToolStripMenuItem;
        private ToolStripSeparator aboutSystemSeparator;
        private ToolStripMenuItem colorLegendPriorityToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabelInputVoltage;
        private ToolStripMenuItem ProjectPropertiesMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolStripMenuItemSelectColorTheme;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem toolStripMenuItemManageSystemDefinitions;
        private ToolStripMenuItem toolStripMenuItemStartLinearryFilterOptimizer;
        private ToolStripMenuItem toolStripMenuItemShowProjectStatus;
        private ToolStripMenuItem defaultThemeToolStripMenuItem;
        private ToolStripMenuItem darkThemeToolStripMenuItem;

        #region ctor

        /// <summary>
        /// Constructs the main form for the given simulation job.
        /// </summary>
        /// <param name="simulationJob">The simulation job that provides the local server.</param>
        public MainForm(ISimulationJob simulationJob)
        {
            // The observable values, lock and layout store are created first because the scene,
            // CreateToolWindows and the views receive them.
            _primaryValue = new ObservableValue();
            _secondaryValue = new ObservableValue();
            _tertiaryValue = new ObservableValue();
            _titleLock = new object();
            _windowLayouts = new WindowLayoutStore();
            _topViewActive = true;

            _simulationJob = simulationJob;
            // Must run before the scene objects below: it fills _localServer, which ProductInfo
            // and the system definition service receive.
            StartSimulationJob();

            _product = ActiveRendererProvider.GetRenderer();

            _cultureSelector = new CultureSelector(new System.IO.Abstractions.FileSystem());
            _optionsForwarder = new ActionForwarder(ShowOptionsDialog);

            // subscribe settings
            BRASATRA.Focus.Properties.Settings.Default.SettingsLoaded += OnSettingsLoaded;
            // Runs the load handler once now, so upgrade, language and form-state handling apply
            // to this start as well as to later loads. The handler reads neither argument, so null
            // is passed, and it needs _cultureSelector, set just above.
            OnSettingsLoaded(null, null);

            FormHost.HostForm = this;
            // Created before CreateToolWindows because the container, the top view and the
            // distribution view receive it.
            ColorLegend = new ChartRangeManager(_product, ThemeManager.CurrentTheme) { TopViewPrimary = Settings2.ColorLegendTopviewIsPrimary };

            BRASATRA.Focus.GuiSettings.Instance.SettingsSaving += OnGuiSettingsSaving;
            BRASATRA.Focus.Properties.Settings.Default.PropertyChanged += OnSettingsPropertyChanged;
            BRASATRA.Focus.Properties.Settings.Default.SettingsSaving += OnSettingsSaving;

            // Seeds the fields read by GetBandRange. Without them the first mapping would use
            // frequency 0 with bandwidth and weighting 0 until a setting changed.
            _frequency = Settings2.MappingSettingsFrequency;
            _bandwidth = Settings2.MappingSettingsBandwidth;
            _weighting = Settings2.MappingSettingsWeighting;
            NoiseSpectrum.DefaultNoiseLevel = Settings2.DefaultNoiseLevelBroadband;
            NoiseSpectrum.DefaultFile = Settings2.DefaultNoiseLevel;
            Persistence2.Units.IsMeterSystem = Settings2.MetricUnits;

            // The scene asks this form for levels through these static hooks. They read _scene and
            // the cached mapping fields, which is why the level code tolerates a scene already set
            // to null by ShutDown.
            SoundScene.OverallLevelFunc = GetOverallLevel;
            SoundScene.SourceLevelFunc = GetSourceLevel;
            SoundScene.BandLevelsFunc = GetBandLevels;
            SoundScene.FrequencyRangeFunc = GetFrequencyRange;

            ZoneLayout zoneLayout = new ZoneLayout();
            FormHost formHost = new FormHost();
            ReceiverCollection receivers = new ReceiverCollection();
            PlaneCollection planes = new PlaneCollection();
            ProductInfo productInfo = new ProductInfo(_product, _localServer);
            _server = new s4syno.LocalQueryServer(productInfo);
            _systemDefinitionConverter = new SystemDefinitionConverter();
            _systemDefinitionService = new SystemDefinitionService(_server, _localServer, _systemDefinitionConverter);
            SystemDefinitionService.Current = _systemDefinitionService;

            _scene = new SoundScene(_primaryValue, zoneLayout, formHost, receivers, _systemDefinitionService, planes, _product.ProductIcon, new ViewFactory3(_product));
            SoundScene.Current = _scene;
            // Pressure and Humidity start at the second entry of their respective preset lists.
            _scene.Pressure = PriceTiers.GetPricePresets()[1].Value;
            _scene.Humidity = PriceTiers.GetSizePresets()[1].Value;
            // Scene events are wired before any project is loaded, so the first OnProjectLoaded
            // already reaches these handlers.
            _scene.PropertyChanged += OnScenePropertyChanged;
            _scene.OwnerChanged += OnSceneOwnerChanged;
            _scene.Saved += OnSceneSaved;
            _scene.MappingWorker.Completed += OnDistributionStateChanged;
            _scene.SoundSourcesManager.Refreshed += OnRiggingAvailabilityChanged;
            _scene.SoundSourcesManager.Closed += OnSoundSourceInputChanged;
            _scene.AudienceZoneManager.MembershipChanged += OnZoneMembershipChanged;
            _scene.StageChanged += OnStageChanged;
            _scene.Changed += OnSceneChanged;
            _scene.SoundSourcesManager.ItemRemoved += OnSoundSourceLimitReached;
            _scene.InputSignalType = (eaba.SpectrumContext.InputSignalType)Settings2.CalculationInputSignalType;
            _scene.CalculationAccuracy = (s3.LogScaleFactory.LogResolution)Settings2.CalculationAccuracy;

            // Needs _scene for GetState, so it follows the scene. It also issues the first
            // recalculation request and publishes UpdateCallback.
            CreateDispatcher();

            // set up UI
            InitializeComponent();
            // Set after InitializeComponent so the product font replaces the font applied from the
            // designer resources.
            Font = _product.DefaultFont;

            // demo version menus/ items
            toolStripMenuItemSelectColorTheme.Visible = _product.IsTrialEnabled;
            telvetixFocusWebsiteToolStripMenuItem.Text = string.Format("{0} {1}", _product.ProductName, Strings.TextWebsite);
            aboutTELVETIXFocus2ToolStripMenuItem.Text = _product.AboutImage;

            //themes item
            if (Settings2.DarkThemeEnabled)
            {
                defaultThemeToolStripMenuItem.Checked = false;
                darkThemeToolStripMenuItem.Checked = true;
            }
            else
            {
                darkThemeToolStripMenuItem.Checked = false;
                defaultThemeToolStripMenuItem.Checked = true;
            }

            // redraw the main window when the theme changes
            ThemeManager.CurrentTheme.ThemeChanged += OnThemeChanged;

            // load resources
            _product.ApplyThemeSkin();

            // load mapping settings
            CreateMappingToolbar();

            // The filter and global filter windows are created before CreateToolWindows, which
            // docks most other windows relative to _globalFilterContent.
            _filterPreviewController = new PreviewController(_scene);
            _filterContent = (DockContent)_filterPreviewController.ReadState();
            _mappingOnFlag = new ChangeNotifyingFlag { Value = Settings2.MappingSettingsMappingOn };
            GlobalFilterHost globalFilterHost = new GlobalFilterHost(_scene);
            _globalFilterContent = (DockContent)globalFilterHost.GetFilter();

            // tool windows/ views
            CreateToolWindows();
            _soundSourcesWatcher = new SoundSourcesChangeWatcher(_mappingToolbar, _context.PageSources, _scene);

            // Created from the context, so it must follow CreateToolWindows. Its control is added
            // to the status strip, and its visibility drives the separator label.
            _statusView = _context.PackageReader.CreateEditor(_scene);
            StaticState.ActiveSelection = _statusView.ViewContent;
            _statusControl = _statusView.ViewContent as Control;
            _statusControl.VisibleChanged += OnStatusControlVisibleChanged;
            _statusStrip.Items.Add(new ToolStripControlHost(_statusControl));

            // Each listed context part is passed to the source manager's Configure in turn; these
            // parts exist only after CreateToolWindows.
            _scene.SoundSourcesManager.Configure(_context.ExternalLinks);
            _scene.SoundSourcesManager.Configure(_context.SheetIndex);
            _scene.SoundSourcesManager.Configure(_context.ErrorValues);
            _scene.SoundSourcesManager.Configure(_context.ResultStore);
            _scene.SoundSourcesManager.Configure(_context.MergedRegions);
            _scene.SoundSourcesManager.Configure(_context.FontCache);
            _scene.SoundSourcesManager.Configure(_context.PageSources);
            _scene.SoundSourcesManager.Configure(_context.PathResolver);
            _scene.SoundSourcesManager.Configure(_context.WorkbookReader);

            // views and ranges
            _topView.OptionsRequested = OnTopViewOptionsRequested;
            _topView.CursorObjectChanged += OnCursorObjectChanged;
            _mappingToolbar.SetAudienceZones(_scene.AudienceZones);
            // Applies the stored mapping-on state once through the normal change handler, which
            // refreshes the top view and also clears the distribution when mapping is off. It
            // needs both views, so it comes after CreateToolWindows.
            OnSettingsPropertyChanged(BRASATRA.Focus.Properties.Settings.Default, new PropertyChangedEventArgs("MappingSettingsMappingOn"));

            // setup functionality
            _recentFiles = new DropDownMenuRange(fileToolStripMenuItem, recentFilesToolStripMenuItem, OnRecentFileClicked, "LastFile", true, Settings2.MaxLastFiles);

            Icon = _product.ProductIconFile;
            // Hides or shows the expert-only windows and menu entries for the current setting
            // without recording their visibility.
            ApplyExpertMode(false);
            _refreshCallback = new RefreshCallback(RefreshMapping);

            // Runs the View menu's opening handler once, so the layout items and their Ctrl+F1 to
            // Ctrl+F12 shortcuts exist before the menu is ever opened.
            OnViewMenuOpening(null, new EventArgs());
            // Treats the empty scene as a freshly loaded project: it selects, snapshots and clears
            // the undo history, so startup does not count as an unsaved change.
            OnProjectLoaded();

            // register late events
            StaticState.PrimaryValue = _primaryValue;
            StaticState.SecondaryValue = _context.SecondaryDependencies;
            // Outside callers reach this form through StaticState: OnRefresh opens the
            // copy-profile dialog, OnClose runs Undo and OnReset runs Redo.
            StaticState.OnRefresh = ShowCopyProfileDialog;
            StaticState.OnClose = Undo;
            StaticState.OnReset = Redo;
            StaticState.QueryFactory = _server;

            _keyLookup = _context.LocaleInfo;
        }
        #endregion

        /// <summary>
        /// Gets or sets the current splash screen.
        /// </summary>
        public static SplashForm Splash
        {
            get
            {
                return _splash;
            }
            set
            {
                _splash = value;
            }
        }

        /// <summary>
        /// Gets the callback that redraws the mapping, which a moved origin needs.
        /// </summary>
        public static RefreshCallback OriginChanged
        {
            get
            {
                return _refreshCallback;
            }
        }

        /// <summary>
        /// Gets a callback that requests a recalculation.
        /// </summary>
        public static RefreshCallback UpdateCallback
        {
            get
            {
                return _updateCallback;
            }
            private set
            {
                _updateCallback = value;
            }
        }

        /// <summary>
        /// Gets the application settings.
        /// </summary>
        public static BRASATRA.Focus.Properties.Settings Settings2
        {
            get { return BRASATRA.Focus.Properties.Settings.Default; }
        }

        /// <summary>
        /// Gets the settings of the main form and its tools.
        /// </summary>
        public static BRASATRA.Focus.GuiSettings GuiSettings
        {
            get { return BRASATRA.Focus.GuiSettings.Instance; }
        }

        /// <summary>
        /// Gets the product title with the short version.
        /// </summary>
        public static string ProductTitle
        {
            // Strings.LabelVersion receives the name, short version and extra label as its three
            // arguments; ProductTitleLong differs only in passing the full version.
            get { return string.Format(Strings.LabelVersion, _product.ProductName, _product.ShortProductVersion, _product.ExtraLabel); }
        }

        /// <summary>
        /// Gets the product title with the full version.
        /// </summary>
        public static string ProductTitleLong
        {
            get { return string.Format(Strings.LabelVersion, _product.ProductName, _product.ProductVersion, _product.ExtraLabel); }
        }

        /// <summary>
        /// Fitnesse access.
        /// </summary>
        [Obsolete("Fitnesse access.")]
        public MenuStrip MainMenu
        {
            get { return menuStripMainMenu; }
        }

        /// <summary>
        /// _weighting comes from MappingSettingsWeighting. A value of 1 adds the scene's
        /// A-weighting per band, 2 subtracts the noise model, and any other value, such as 0, does
        /// neither.
        /// </summary>
        public bool UseWeighting
        {
            get { return _weighting == 1; }
        }

        public bool UseNoiseSubtraction
        {
            get { return _weighting == 2; }
        }

        public ChartRangeManager ColorLegend
        {
            get { return _colorLegend; }
            private set
            {
                _colorLegend = value;
            }
        }

        /// <summary>
        /// Raised by RaiseRefreshRequested after mapping settings change or the scene is saved; the
        /// top view subscribes in CreateTopView.
        /// </summary>
        public event EventHandler RefreshRequested;

        /// <summary>
        /// Treats a hide this code did not cause as the user closing the window. The stored setting
        /// is turned off, and the flag is set so repeated Hidden states do not repeat the change.
        /// Code paths that hide the window set the flag first, so they pass through here unchanged.
        /// </summary>
        private void OnSecondaryPropertiesDockStateChanged(object sender, EventArgs e)
        {
            if (_secondaryProperties.DockState == DockState.Hidden && !_secondaryPropertiesClosed)
            {
                GuiSettings.SecondaryPropertiesEnabled = false;
                _secondaryPropertiesClosed = true;
            }
        }

        /// <summary>
        /// Shows the secondary properties window when the external cache is enabled and the setting
        /// allows it, and hides it otherwise. A window never docked has no DockPanel and is placed
        /// in the rigging view's pane; a docked one is shown in its previous panel. The flag is set
        /// before Hide so the dock-state handler keeps the setting.
        /// </summary>
        private void UpdateSecondaryPropertiesVisibility()
        {
            bool available = _context.ExternalCache.IsEnabled;
            secondaryPropertiesToolStripMenuItem.Visible = available;

            if (available && GuiSettings.SecondaryPropertiesEnabled)
            {
                if (_secondaryProperties.IsHidden)
                {
                    if (_secondaryProperties.DockPanel == null) // no docking yet, try new doc location
                    {
                        _secondaryPropertiesClosed = false;
                        _secondaryProperties.Show(_riggingView.Pane, _riggingView);
                    }
                    else
                    {
                        _secondaryPropertiesClosed = false;
                        _secondaryProperties.Show(_secondaryProperties.DockPanel);
                    }
                }
            }
            else
            {
                if (!_secondaryProperties.IsHidden)
                {
                    _secondaryPropertiesClosed = true;
                    _secondaryProperties.Hide();
                }
            }
        }

        private void OnStatusControlVisibleChanged(object sender, EventArgs e)
        {
            _toolStripStatusLabelMessagesToolbarViewSeparator.Visible = _statusControl.Visible;
        }

        /// <summary>
        /// Runs on each settings load and once from the constructor. When ShouldUpgradeSettings is
        /// set, values are upgraded from the earlier settings store once and a rescan of system
        /// definitions is requested.
        /// </summary>
        public void OnSettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            // version upgrade
            if (Settings2.ShouldUpgradeSettings)
            {
                Settings2.Upgrade();
                Settings2.ShouldUpgradeSettings = false;
                Settings2.ShouldRescanSystemDefinitions = true;
            }

            // init language
            if (!Startup.SettingsResetPending)
            {
                // The selector may not keep the name it is given; if the name it keeps differs,
                // that name is written back so the setting matches the language in use. This is
                // skipped while a settings reset is pending.
                _cultureSelector.DisplayName = Settings2.Language;
                if (_cultureSelector.DisplayName != Settings2.Language)
                {
                    Settings2.Language = _cultureSelector.DisplayName;
                }
            }

            // A culture name held in StaticState overrides the stored language for this run
            // without being written to the settings.
            if (StaticState.CultureName != null)
            {
                _cultureSelector.DisplayName = StaticState.CultureName;
            }

            // Stored form states are restored when present; otherwise the state keeper starts from
            // its defaults.
            if (BRASATRA.Focus.GuiSettings.Instance.PersistentFormStates.Length > 0)
            {
                FormStateKeeper.AppSettings.Deserialize(BRASATRA.Focus.GuiSettings.Instance.PersistentFormStates);
            }
            else
            {
                FormStateKeeper.AppSettings.Reset();
            }

            // update params based on these settings
            Settings2.FrequencyView_BandResolution = Settings2.MappingSettingsBandwidth == 0 ? 1 : 2;
            ZoneLayout.AutoSortEnabled = Settings2.AudienceZone_RotateAroundMiddleInsteadOfFront;

            ScaleLimits.DefaultLowerLimit = Settings2.LastLowerHeightLimit;
            ScaleLimits.DefaultUpperLimit = Settings2.LastUpperHeightLimit;
        }

        /// <summary>
        /// Level of one sound source at a sample, over the band range GetBandRange picks. A source
        /// outside the scene's current SoundSources selection gives NaN. The sum matches
        /// GetOverallLevel but reads that source's band levels from ComparisonData. Any exception
        /// yields 0.0, including the one raised when ShutDown has already set _scene to null.
        /// </summary>
        private double GetSourceLevel(Sample sample, ISoundSourceItem source)
        {
            try
            {
                if (!_scene.SoundSources.Contains(source)) { return double.NaN; }

                bool addWeighting = false;
                bool subtractNoise = false;
                int startIndex = 0;
                int endIndex = 0;
                double earlyResult = 0.0;

                // GetBandRange returns true with the final value when there is nothing to sum: 0.0
                // for an invalid sample, NaN when the scene has no sources.
                if (GetBandRange(sample, ref addWeighting, ref subtractNoise, ref startIndex, ref endIndex, ref earlyResult)) { return earlyResult; }

                double level = 0.0;
                IList<double> levels = sample.ComparisonData.Load(source);

                // get full band sum
                if (startIndex == endIndex)
                {
                    // A single band is taken in dB as it is, with that band's A-weighting added
                    // when weighting is on.
                    level = levels[startIndex];
                    if (addWeighting)
                    {
                        level += _scene.AWeighting[startIndex];
                    }
                }
                else
                {
                    // Several bands are summed as powers, not decibels. Each dB value v becomes
                    // 10^(0.1·v), so two bands at 90 dB give 1e9 + 1e9 = 2e9, which PowerToDb
                    // turns back into a level.
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        double value = addWeighting ? levels[i] + _scene.AWeighting[i] : levels[i];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }

                // Noise subtraction takes the noise model's SumPowerRange over the same band
                // indices off the dB result; without a noise model the level stays as computed.
                if (subtractNoise && _scene.NoiseLevelModel != null) { level -= _scene.NoiseLevelModel.SumPowerRange(startIndex, endIndex); }

                return level;
            }
            catch { return 0.0; }
        }

        /// <summary>
        /// Opens the options dialog modally on the requested subpage and publishes it in
        /// StaticState.OptionsDialog. After it closes, the mapping is redrawn through
        /// _refreshCallback when one is set.
        /// </summary>
        public void ShowOptionsDialog(ChangeKind subpage)
        {
            OptionsForm form = new OptionsForm(_optionsSource, _product, _cultureSelector);
            form.SelectSubpage(subpage);
            StaticState.OptionsDialog = form;

            form.ShowDialog();

            if (_refreshCallback != null) { _refreshCallback(); }
        }

        /// <summary>
        /// Maps the stored resolution code to view flags: 1, 2, 4 and 5 have their own flags, while
        /// 3 and any other value give OptionsABC.
        /// </summary>
        public static ViewFlags2 GetMappingResolution()
        {
            switch (Settings2.MappingSettingsResolution)
            {
                case 1: return ViewFlags2.AllBits;
                case 2: return ViewFlags2.OptionsABCD;
                case 4: return ViewFlags2.OptionsAB;
                case 5: return ViewFlags2.OptionA;
                default: return ViewFlags2.OptionsABC;
            }
        }

        public static ToolStripRenderMode GetToolStripRenderMode()
        {
            // OsVersion values are compared by order. Systems detected as older than Windows 7 get
            // the Professional renderer; Unknown sorts first, so an unknown system gets it too.
            if (GetOperatingSystem() < OsVersion.Windows7)
            {
                return ToolStripRenderMode.Professional;
            }
            return ToolStripRenderMode.System;
        }

        /// <summary>
        /// Draws the product name onto the caller's bitmap in place as filled text: black at alpha
        /// 63 of 255, about 25 % opaque, bold, 1.5 times the default font size. The path is
        /// measured first and then moved so its right edge sits 102 px inside the bitmap's right
        /// edge and its top 25 px below the bitmap top. For an 800 px bitmap and a path right edge
        /// at 150, the shift is 800 - 150 - 102 = 548.
        /// </summary>
        public static void DrawWatermark(Bitmap bitmap)
        {
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            SolidBrush brush = new SolidBrush(Color.FromArgb(63, Color.Black));

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddString(_product.ProductName, _product.DefaultFont.FontFamily, (int)_product.DefaultFont.Style | (int)FontStyle.Bold,
                           _product.DefaultFont.Size * 1.5f, new PointF(), new StringFormat());
            RectangleF bounds = path.GetBounds();

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(bitmap.Width - bounds.Right - 102, -bounds.Top + 25);
            path.Transform(matrix);

            graphics.FillPath(brush, path);
            matrix.Dispose();
            path.Dispose();
            brush.Dispose();
            graphics.Dispose();
        }

        #region private methods
        /// <summary>
        /// Opens the file named by LicenseTitle in the executable's folder: the path is cut after
        /// its last backslash, which is kept, and the title appended. Process.Start opens it with
        /// its associated program; any failure shows a warning naming the file.
        /// </summary>
        private static void ShowHelp()
        {
            try
            {
                string path = Application.ExecutablePath;
                path = path.Substring(0, path.LastIndexOf('\\') + 1) + _product.LicenseTitle;

                System.Diagnostics.Process.Start(path);
            }
            catch
            {
                s4gi.MessageBoxDialogBase dialog = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
                dialog.Text = string.Format(Strings.ErrorHelpfileNotFound, "\"" + _product.LicenseTitle + "\"");
                dialog.Caption = _product.ShortProductVersion;
                dialog.Icon = s4gi.MessageIconKind.Warning;

                dialog.Show();
            }
        }

        public void OpenProjectFile(string fileName)
        {
            OpenProject(fileName);
        }

        /// <summary>
        /// Builds a cleaner from context parts and removes empty databases, with CloseSplashScreen
        /// passed in as a callback; OnFormLoad runs it before the import.
        /// </summary>
        private void RemoveEmptySystemDefinitions()
        {
            EmptySystemDefinitionCleaner cleaner = new EmptySystemDefinitionCleaner(
                _context.FileSystem,
                _context.Cancellation,
                _context.DataValidation,
                _context.ArrayFormulas,
                _context.ConditionalFormats,
                _context.SheetIndex,
                CloseSplashScreen);

            cleaner.RemoveEmptyDatabases();
        }

        /// <summary>
        /// Imports pending definitions found in the library loader's temp directories and reports
        /// progress in a dialog; OnFormLoad runs it right after the cleanup.
        /// </summary>
        private void ImportPendingSystemDefinitions()
        {
            ProgressReporter progress = new ProgressReporter();

            SystemDefinitionImportJob job = new SystemDefinitionImportJob(
                _context.FileSystem,
                LibraryLoader.GetTempDirectories().Select(directory => directory.FullName),
                new FileSetFactory(
                    _context.FileSystem,
                    _context.LocaleInfo,
                    _context.DataValidation),
                new ProgressDialogPresenter(new s4fgwi.ProgressDialog(), progress),
                progress,
                new s4fgwi.WinFormsGuiFramework(),
                _context.SheetIndex,
                CloseSplashScreen);

            job.ExecuteImport();
        }

        /// <summary>
        /// Reads the job's Result into _localServer after calling Stop. The constructor calls it
        /// before any object that takes the local server is built.
        /// </summary>
        private void StartSimulationJob()
        {
            _simulationJob.Stop();
            _localServer = _simulationJob.Result;
        }

        /// <summary>
        /// Gets the overall SPL at the given point, with the given weighting and visibility considerations.
        /// </summary>
        private double GetOverallLevel(Sample sample)
        {
            try
            {
                bool addWeighting = false;
                bool subtractNoise = false;
                int startIndex = 0;
                int endIndex = 0;
                double earlyResult = 0.0;

                if (GetBandRange(sample, ref addWeighting, ref subtractNoise, ref startIndex, ref endIndex, ref earlyResult)) { return earlyResult; }

                double level = 0.0;
                // Reads the sample's Coefficients array instead of one source's data; the band
                // selection, power sum and noise step are the same as in GetSourceLevel.
                double[] levels = sample.Coefficients;

                if (startIndex == endIndex)
                {
                    level = levels[startIndex];
                    if (addWeighting)
                    {
                        level += _scene.AWeighting[startIndex];
                    }
                }
                else
                {
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        double value = addWeighting ? levels[i] + _scene.AWeighting[i] : levels[i];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }

                if (subtractNoise && _scene.NoiseLevelModel != null) { level -= _scene.NoiseLevelModel.SumPowerRange(startIndex, endIndex); }

                return level;
            }
            catch { return 0.0; }
        }

        /// <summary>
        /// Chooses the band indices to sum and the weighting options for one sample. It returns
        /// true with a finished value when there is nothing to sum: 0.0 for an invalid sample or a
        /// null scene, NaN when the scene has no sound sources. Otherwise it centres a window on
        /// the band that IndexOfFrequency gives for _frequency and returns false.
        /// </summary>
        private bool GetBandRange(Sample sample, ref bool addWeighting, ref bool subtractNoise, ref int startIndex, ref int endIndex, ref double result)
        {
            if (!sample.IsValid || _scene == null)
            {
                result = 0.0;
                return true;
            }

            if (!_scene.HasSoundSources())
            {
                result = double.NaN;
                return true;
            }

            addWeighting = UseWeighting;
            subtractNoise = UseNoiseSubtraction;

            // The indices start as the full scale, so bandwidth 3, 4 or any unlisted value keeps
            // every band.
            int centerIndex = _scene.ContextB.IndexOfFrequency(_frequency);
            startIndex = 0;
            endIndex = _scene.ContextB.BandCount - 1;

            int bandsPerOctave = ((s3.OctaveScale)_scene.ContextB).BandsPerOctave;
            int halfWidth = 0;

            // Taking 24 as the scale's BandsPerOctave: bandwidth 0 gives halfWidth (24/3 - 1)/2 =
            // 3, or 7 bands; 1 gives (24 - 1)/2 = 11, or 23 bands; 2 gives (72 - 1)/2 = 35, or 71
            // bands. The window is clipped at both ends of the scale, so it is narrower near the
            // edges.
            switch (_bandwidth)
            {
                case 0: halfWidth = (bandsPerOctave / 3 - 1) / 2;
                    startIndex = Math.Max(startIndex, centerIndex - halfWidth);
                    endIndex = Math.Min(centerIndex + halfWidth, endIndex);
                    break;
                case 1: halfWidth = (bandsPerOctave - 1) / 2;
                    startIndex = Math.Max(startIndex, centerIndex - halfWidth);
                    endIndex = Math.Min(centerIndex + halfWidth, endIndex);
                    break;
                case 2: halfWidth = (3 * bandsPerOctave - 1) / 2;
                    startIndex = Math.Max(startIndex, centerIndex - halfWidth);
                    endIndex = Math.Min(centerIndex + halfWidth, endIndex);
                    break;
                case 3: break;
                case 4: break;
            }
            return false;
        }

        /// <summary>
        /// Hides the input-voltage label when nothing is selected. Otherwise the label is updated
        /// only when the changed source is the selected one, and the update runs through
        /// UiDispatcher.RunOnUi.
        /// </summary>
        private void OnSoundSourceInputChanged(object sender, EventArgs e)
        {
            if (_scene.SelectedSoundSource == null)
            {
                toolStripStatusLabelInputVoltage.Visible = false;
                return;
            }

            if (_scene.SelectedSoundSource.Equals(sender))
            {
                s4gwe.UiDispatcher.RunOnUi(UpdateInputVoltageLabel);
            }
        }

        /// <summary>
        /// Shows a warning carrying e.Index each time the source manager raises ItemRemoved.
        /// </summary>
        private void OnSoundSourceLimitReached(object sender, IndexHolder e)
        {
            s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
            dialog.Text = string.Format(Strings.TextSoundSourcesLimitReached, e.Index);
            dialog.Caption = ProductTitle;
            dialog.Icon = s4gi.MessageIconKind.Warning;
            dialog.Show();
        }

        private void OnRiggingAvailabilityChanged(object sender, EventArgs e)
        {
            UpdateRiggingVisibility();
        }

        private void RefreshMapping()
        {
            _topView.RefreshMapping();
        }

        private void OnSceneChanged(object sender, EventArgs e)
        {
            RequestRecalculation();
        }

        /// <summary>
        /// Opens the first command-line argument that has a supported extension and exists on disk,
        /// then stops. OnFormShown calls it, so the window is already up when loading starts.
        /// </summary>
        private void OpenFileFromCommandLine()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int j = 0; j < args.Length; j++)
            {
                if (IsProjectFile(args[j]) && File.Exists(args[j]))
                {
                    OpenProjectFile(args[j]);
                    return;
                }
            }
        }

        /// <summary>
        /// Suffix test with string.EndsWith in its default form, so case must match: "show.PRJ"
        /// does not match an extension "prj".
        /// </summary>
        private static bool IsProjectFile(string fileName)
        {
            foreach (string extension in _product.SupportedExtensions)
            {
                if (fileName.EndsWith("." + extension)) { return true; }
            }
            return false;
        }

        // forward
        private void OnTopViewOptionsRequested(object sender, EventArgs e)
        {
            ShowOptionsDialog(ChangeKind.Moved);
        }

        /// <summary>
        /// Returns false only when the user cancels, or chooses Yes for a project without a file
        /// and then does not complete Save As; true lets the caller discard the scene. An
        /// unmodified scene skips the prompt.
        /// </summary>
        private bool ConfirmSaveChanges()
        {
            if (_scene.IsModified)
            {
                // An empty FilePath means the project has no file yet, and _product.ProductIcon is
                // shown as its name.
                string name = _scene.FilePath == "" ? _product.ProductIcon : _scene.FilePath;

                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.MessageBoxSaveChanges, name);
                dialog.Caption = ProductTitle;
                dialog.Buttons = s4gi.MessageButtonsKind.YesNoCancel;
                dialog.Icon = s4gi.MessageIconKind.Warning;

                switch (dialog.Show())
                {
                    case s4gi.MessageResult.Yes:
                        if (_scene.FilePath == "") { return SaveProjectAs(); }
                        else { OnSaveClicked(this, new EventArgs()); }
                        break;
                    case s4gi.MessageResult.Cancel: return false;
                    case s4gi.MessageResult.No: break;
                }
            }
            return true;
        }

        private void OnSettingsSaving(object sender, CancelEventArgs e)
        {
            _recentFiles.SaveEntries("LastFile");
        }

        private void OnRecentFileClicked(int index, string fileName)
        {
            if (ConfirmSaveChanges())
            {
                OpenProjectFile(fileName);
            }
        }

        /// <summary>
        /// Gets the SPL for the given band resolution, with the given weighting and visibility considerations.
        /// </summary>
        private double[] GetBandLevels(Sample sample, s3.LogScaleFactory.LogResolution kind)
        {
            s3.SampledScale target = s3.LogScaleFactory.Create(kind);
            double[] frequencies = target.GetCenterFrequencies();
            int targetBands = ((s3.OctaveScale)target).BandsPerOctave;

            int sourceBands = ((s3.OctaveScale)_scene.ContextB).BandsPerOctave;

            double[] result = new double[frequencies.Length];
            double[] levels = sample.Coefficients;
            // For each centre frequency of the target scale, sums the scene's bands around it.
            // halfWidth = (sourceBands / targetBands - 1) / 2 uses integer division: 24 and 3
            // bands per octave give (8 - 1)/2 = 3, or 7 bands per target band; equal resolutions
            // give 0, a single band; a target finer than the source gives (0 - 1)/2 = 0, because
            // C# truncates toward zero.
            for (int m = 0; m < frequencies.Length; m++)
            {
                int centerIndex = _scene.ContextB.IndexOfFrequency(frequencies[m]);
                int halfWidth = (sourceBands / targetBands - 1) / 2;

                int startIndex = Math.Max(0, centerIndex - halfWidth);
                // The end is clipped to the last coefficient index, and the start to 0.
                int endIndex = Math.Min(centerIndex + halfWidth, sample.Coefficients.Length - 1);

                double level = 0;
                if (startIndex == endIndex)
                {
                    level = levels[startIndex];
                    if (UseWeighting) { level += _scene.AWeighting[startIndex]; }
                }
                else
                {
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        double value = UseWeighting ? levels[i] + _scene.AWeighting[i] : levels[i];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }

                if (UseNoiseSubtraction && _scene.NoiseLevelModel != null) { level -= _scene.NoiseLevelModel.SumPowerRange(startIndex, endIndex); }

                result[m] = level;
            }
            return result;
        }

        /// <summary>
        /// Spans the frequency ranges of all sources whose Snapshot is a SpeakerModel, from the
        /// lowest start to the highest end of the collected intervals: ranges 100–8000 and 60–16000
        /// give 60 to 16000. With no such source, 0 to 40000 is returned, and the final Min keeps
        /// lower from exceeding upper.
        /// </summary>
        private void GetFrequencyRange(out double lower, out double upper)
        {
            s3.IntervalSet ranges = new s3.IntervalSet();
            foreach (ISoundSourceItem source in _scene.SoundSources)
            {
                eaba.SpeakerModel speaker = source.Snapshot() as eaba.SpeakerModel;
                if (speaker != null) ranges.AddInterval(speaker.GetFrequencyRange());
            }

            if (ranges.Intervals.Count > 0)
            {
                lower = 40000.0;
                upper = 0.0;
                foreach (s3.Interval range in ranges.Intervals)
                {
                    lower = Math.Min(lower, range.Start);
                    upper = Math.Max(upper, range.End);
                }
                lower = Math.Min(lower, upper);
            }
            else
            {
                lower = 0.0;
                upper = 40000.0;
            }
        }

        #region OS queries
        /// <summary>
        /// Classifies Environment.OSVersion by platform and version numbers. For Win32NT, 5.0 is
        /// Windows2000 and other 5.x are XP; 6.0 is Vista and any other 6.x is reported as
        /// Windows7. Majors outside 3 to 6, such as 10, give Unknown, as do unlisted Win32Windows
        /// minors and other platforms.
        /// </summary>
        private static OsVersion GetOperatingSystem()
        {
            OperatingSystem os = Environment.OSVersion;
            Version version = os.Version;

            if (os.Platform == PlatformID.Win32Windows)
            {
                switch (version.Minor)
                {
                    case 0:
                        return OsVersion.Windows95;
                    case 10:
                        if (version.Revision.ToString() == "2222A")
                            return OsVersion.Windows98SE;
                        else
                            return OsVersion.Windows98;
                    case 90:
                        return OsVersion.WindowsMe;
                }
            }
            if (os.Platform == PlatformID.Win32NT)
            {
                switch (version.Major)
                {
                    case 3:
                        return OsVersion.WindowsNT351;
                    case 4:
                        return OsVersion.WindowsNT4;
                    case 5:
                        if (version.Minor == 0)
                            return OsVersion.Windows2000;
                        else
                            return OsVersion.WindowsXP;
                    case 6:
                        if (version.Minor == 0)
                            return OsVersion.WindowsVista;
                        else
                            return OsVersion.Windows7;
                }
            }
            return OsVersion.Unknown;
        }
        #endregion

        private void OnAboutClicked(object sender, EventArgs e)
        {
            AboutForm form = new AboutForm();
            form.ShowDialog(this);
        }

        /// <summary>
        /// Acts only when the secondary dependency holds a sound source; otherwise the click does
        /// nothing.
        /// </summary>
        private void OnTransmitVirtualEqClicked(object sender, EventArgs e)
        {
            ISoundSourceItem source = _context.SecondaryDependencies.Value as ISoundSourceItem;
            if (source == null) { return; }

            CalculationContext.ActiveSession.TransmitFir(source);
        }

        private void OnSnapToUpperLimitClicked(object sender, EventArgs e)
        {
            _context.StringPool.Play();
        }

        private void OnSnapToLowerLimitClicked(object sender, EventArgs e)
        {
            _context.StringPool.Stop();
        }

        private void OnTransmitFirClicked(object sender, EventArgs e)
        {
            _context.ThreadPool.SendFirs(_scene.SoundSourceItems);
        }

        /// <summary>
        /// Lets the user pick a system definition; an empty result, or no created source, ends the
        /// action. The controller is disposed before the source is used. The lambda passed to
        /// WaitUntil returns true only once the manager contains the source, and only then sets its
        /// end height to SoundSourceDefaultHeight, reports the position change as coming from the
        /// GUI and selects it.
        /// </summary>
        private void OnAddLinearrayClicked(object sender, EventArgs e)
        {
            ISoundSourceItem source;
            using (SelectSystemDefinitionController controller = _context.ChartLinks.CreateController())
            {
                EventRunner.Optional<IRecord> result = controller.GetResult();
                if (result.IsEmpty) { return; }
                source = _context.SortState.CreateView(result.Value, _scene.SoundSourcesManager, _scene.SceneHost.Config);
            }

            if (source == null) { return; }
            OnCursorObjectChanged(this, source.Owner);
            _dispatcher.WaitUntil(() =>
            {
                if (_scene.SoundSourcesManager.Contains(source, null))
                {
                    source.End.Z = Settings2.SoundSourceDefaultHeight;
                    source.OnProjectChanged(this, Option.PositionChanged, ProjectChangedStage.FromGUI);
                    _scene.SetSelected(this, source);
                    return true;
                }
                return false;
            });
        }

        private void OnChangeSystemClicked(object sender, EventArgs e)
        {
            if (_scene.SelectedSoundSource == null) return;
            using (IRelease dialog = _context.ShapeRefs.CreateController())
            {
                dialog.Show();
            }
        }

        // for status bar
        private void OnDistributionStateChanged(object sender, IStateView e)
        {
            _distributionView.SetDistribution(e.Current, e.Previous);
        }

        // cursor position changed - to status bar
        private void OnCursorObjectChanged(object sender, IStyleInfo system)
        {
            _panelLogo.CurrentSystem = system;
        }

        /// <summary>
        /// Applies the chosen array preset to the system of the selected sound source.
        /// </summary>
        private void OnArrayPresetClicked(object sender, EventArgs e)
        {
            ISoundSourceItem source = _scene.SelectedSoundSource;

            EventRunner.Optional<s4soas.ISearchContext> system = FindSystemSource(source);
            if (system.HasValue)
            {
                new ChainIndexAssigner();
                // The clicked item decides the assignment: lined resets all, curved assigns
                // nearest, J-array assigns half, and any other sender does nothing.
                if (linedToolStripMenuItem.Equals(sender))
                {
                    ChainIndexAssigner.ResetAll(system.Value);
                    return;
                }
                if (curvedToolStripMenuItem.Equals(sender))
                {
                    ChainIndexAssigner.AssignNearestAll(system.Value);
                    return;
                }
                if (jArrayToolStripMenuItem.Equals(sender))
                {
                    ChainIndexAssigner.AssignHalfAll(system.Value);
                }
            }
        }

        /// <summary>
        /// Finds the panel whose Tag is this exact source object. SingleOrDefault throws if two
        /// panels share the source; with none, the default empty optional is returned, which
        /// callers test with HasValue.
        /// </summary>
        private EventRunner.Optional<s4soas.ISearchContext> FindSystemSource(ISoundSourceItem source)
        {
            IPanelModel panel = _context.PageSources.Items.SingleOrDefault(p => p.Tag == (object)source);
            if (panel != null)
            {
                return new NodeCollection(panel);
            }
            return default(EventRunner.Optional<s4soas.ISearchContext>);
        }

        /// <summary>
        /// Maps persist strings stored in a layout back to the live windows; an unknown string
        /// returns null to LoadLayout. The filter window is fetched through ReadState on each call.
        /// </summary>
        private IDockContent GetDockContent(string persistString)
        {
            if (persistString == "ProjectProperties") { return _projectProperties; }
            if (persistString == "ObjectProperties") { return _objectProperties; }
            if (persistString == "TopView") { return _topView; }
            if (persistString == "SideView") { return _sideView; }
            if (persistString == "Distribution") { return _distributionView; }
            if (persistString == "Filter") { return (IDockContent)_filterPreviewController.ReadState(); }
            if (persistString == "GlobalFilter") { return _globalFilterContent; }
            if (persistString == "Rigging") { return _riggingView; }
            if (persistString == "SecondaryProperties") { return _secondaryProperties; }
            if (persistString == "FrequencyResponse") { return _frequencyResponse; }
            if (persistString == "Levels") { return _levelsView; }
            if (persistString == "TimeOfArrival") { return _timeOfArrival; }
            return null;
        }

        /// <summary>
        /// Shuts down in order: it marks closing, detaches handlers that point at the views, calls
        /// StopSimulationJob and saves GUI settings while the views still exist. It then collects
        /// garbage, resets the mapping and lets the undo history run ShutDown. Exceptions are
        /// rethrown only while StaticState.IsStarted is false.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            _closing = true;

            try
            {
                _mappingToolbar.SelectionChanged -= OnMappingSettingsChanged;
                _topView.ObjectPropertiesRequested -= OnObjectPropertiesRequested;
                _objectProperties.StateChanged -= OnObjectPropertiesStateChanged;
                _context.ExternalCache.EnabledChanged -= UpdateSecondaryPropertiesVisibility;
                _secondaryProperties.DockStateChanged -= OnSecondaryPropertiesDockStateChanged;

                StopSimulationJob();
                SaveGuiSettings();

                // Collecting twice, with finalizers drained between, also reclaims objects that
                // only become unreachable once their finalizers have run.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                _topView.ResetMapping();

                // stop calculation manager
                _dispatcher.Execute(ShutDown);
            }
            catch
            {
                if (!StaticState.IsStarted)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// A pending layout reset clears both GUI setting stores and leaves ResetRequested true.
        /// That makes OnGuiSettingsSaving skip writing the current layout, and OnFormLoad resets
        /// again on the next start. Otherwise the top view's legend and overview state are stored
        /// and the flag is cleared. Both stores are saved either way.
        /// </summary>
        private void SaveGuiSettings()
        {
            if (_resetLayoutRequested)
            {
                BRASATRA.Focus.GuiSettings.Instance.Reset();
                BRASATRA.Focus.GUI.WinForms.Properties.Settings.Default.Reset();
                BRASATRA.Focus.GuiSettings.Instance.ResetRequested = true;
            }
            else
            {
                if (_topView != null)
                {
                    BRASATRA.Focus.GuiSettings.Instance.TopviewColorLegendOpen = _topView.ColorLegendOpen;
                    BRASATRA.Focus.GuiSettings.Instance.TopviewOverviewOpen = _topView.OverviewOpen;
                }

                BRASATRA.Focus.GuiSettings.Instance.ResetRequested = false;
            }

            // always save
            BRASATRA.Focus.GuiSettings.Instance.Save();
            BRASATRA.Focus.GUI.WinForms.Properties.Settings.Default.Save();
        }

        private void StopSimulationJob()
        {
            _simulationJob.Start();
        }

        /// <summary>
        /// Cancels the close when ConfirmSaveChanges returns false. Once FormClosed has set
        /// _closing, any later close request is cancelled.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (_closing) { e.Cancel = true; return; }

            try
            {
                if (!ConfirmSaveChanges()) { e.Cancel = true; }
            }
            catch
            {
                if (!StaticState.IsStarted)
                {
                    throw;
                }
            }
        }

        #region tool window specific methods
        /// <summary>
        /// Runs once when the form first loads, after the constructor. It cleans and imports system
        /// definitions, applies a pending reset, sizes the window when no state is stored, restores
        /// the dock layout and sets up the secondary properties window. The dock-state handler is
        /// attached only after that window is hidden, so the initial hide keeps its setting.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            RemoveEmptySystemDefinitions();
            ImportPendingSystemDefinitions();

            if (BRASATRA.Focus.GuiSettings.Instance.ResetRequested) { BRASATRA.Focus.GuiSettings.Instance.Reset(); }

            // if no window size, take the displayed
            if (FormStateKeeper.AppSettings.GetValue("MainForm.WindowState", -1) < 0)
            {
                SuspendLayout();
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                int width = Math.Max((int)Math.Round((double)(0.75f * area.Width)), MinimumSize.Width);
                int height = Math.Max((int)Math.Round((double)(0.75f * area.Height)), MinimumSize.Height);

                Bounds = new Rectangle(area.X + (area.Width - width) / 2, area.Y + (area.Height - height) / 2, width, height);
                WindowState = FormWindowState.Normal;
                ResumeLayout();
            }

            // Rebuilds the dock layout from the stored string, with GetDockContent mapping each
            // saved entry to an existing window.
            dockPanel.LoadLayout(BRASATRA.Focus.GuiSettings.Instance.DockingLayoutExt, GetDockContent);

            ApplyExpertMode(false);
            // The reset flag is cleared only after the layout load, so the settings-saving handler
            // does not write the layout back while a reset is under way.
            BRASATRA.Focus.GuiSettings.Instance.ResetRequested = false;

            UpdateRiggingVisibility();

            _topView.ZoomToFit(false);
            UpdateTitle();

            _context.ExternalCache.EnabledChanged += UpdateSecondaryPropertiesVisibility;
            secondaryPropertiesToolStripMenuItem.Checked = BRASATRA.Focus.GuiSettings.Instance.SecondaryPropertiesEnabled;
            _secondaryProperties.HideOnClose = true;
            _secondaryProperties.Hide();
            _secondaryPropertiesClosed = true;
            _secondaryProperties.DockStateChanged += OnSecondaryPropertiesDockStateChanged;
            UpdateSecondaryPropertiesVisibility();
        }

        /// <summary>
        /// Shows the rigging view when its setting is on and the source manager is loaded, and
        /// hides it otherwise; a never-docked view opens as a document. The top view's offset is
        /// saved and restored around the change, so re-docking does not move the drawing.
        /// </summary>
        private void UpdateRiggingVisibility()
        {
            PointF offset = _topView.ViewOffset;
            if (BRASATRA.Focus.GuiSettings.Instance.RiggingEnabled && _scene != null && _scene.SoundSourcesManager.IsLoaded)
            {
                if (_riggingView.IsHidden || _riggingView.DockPanel == null)
                {
                    if (_riggingView.DockPanel == null)
                    {
                        _riggingView.Show(dockPanel, DockState.Document);
                    }
                    else
                    {
                        _riggingView.Show(_riggingView.DockPanel);
                    }
                }
            }
            else
            {
                _riggingView.Hide();
            }

            _topView.ViewOffset = offset;
        }

        /// <summary>
        /// The title reads "[name*] - " followed by ProductTitle. The name is the file name, or
        /// ProductIcon for a project without a file, and the asterisk marks unsaved changes, as in
        /// "[Hall.prj*] - " then the product title.
        /// </summary>
        private void UpdateTitleFromProject()
        {
            lock (_titleLock)
            {
                Text = string.Format("[{0}{1}] - {2}",
                    _scene.FilePath == "" ? _product.ProductIcon : Path.GetFileName(_scene.FilePath),
                    _scene.IsModified ? "*" : "",
                    ProductTitle);
            }
        }

        private void UpdateTitle() // used when no project is loaded
        {
            if (_scene != null)
            {
                UpdateTitleFromProject();
            }
            else
            {
                Text = ProductTitle;
            }
        }

        // executed in main thread
        private void UpdateInputVoltageLabel()
        {
            lock (_titleLock)
            {
                ISoundSourceItem source = _scene.SelectedSoundSource;
                if (source != null)
                {
                    if (double.IsNaN(source.Volume))
                    {
                        toolStripStatusLabelInputVoltage.Visible = false;
                        return;
                    }

                    // Image and text are shown when Volume, rounded to one decimal, exceeds Pan
                    // rounded the same way. For example, 12.34 against 12.26 rounds to 12.3 and
                    // 12.3, so only text is shown. A NaN Volume hides the label.
                    toolStripStatusLabelInputVoltage.DisplayStyle = (Math.Round(source.Volume, 1) > Math.Round(source.Pan, 1)) ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
                    toolStripStatusLabelInputVoltage.Text = string.Format(Strings.StatusLabelMaxInputVoltage, source.Volume, source.Pan);
                    toolStripStatusLabelInputVoltage.Visible = true;
                }
            }
        }

        /// <summary>
        /// Refreshes enablement each time the menu opens. Array presets need an editable source or
        /// an adapter that is an array, and undo and redo follow the history. OnEditMenuClosed
        /// turns undo and redo back on, so these states hold only while the menu is open.
        /// </summary>
        private void OnEditMenuOpening(object sender, EventArgs e)
        {
            changeSystemToolStripMenuItem.Enabled = _scene.SelectedSoundSource != null;

            bool editable = _scene.SelectedSoundSource != null && _scene.SelectedSoundSource is IEditableSoundSource;
            bool array = _scene.SelectedSoundSource != null && _scene.SelectedSoundSource is ExternalSourceAdapter && (_scene.SelectedSoundSource as ExternalSourceAdapter).IsArray;

            arrayPresetsToolStripMenuItem.Enabled = editable || array;

            undoToolStripMenuItem.Enabled = _dispatcher != null && _dispatcher.CanUndo;
            redoToolStripMenuItem.Enabled = _dispatcher != null && _dispatcher.CanRedo;
        }

        private void OnExitClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void OnGuiSettingsSaving(object sender, CancelEventArgs e)
        {
            // prevent settings from being changed while resetting
            if (BRASATRA.Focus.GuiSettings.Instance.ResetRequested) { return; }
            // Captures the live dock layout and form states into the GUI settings just before they
            // are written.
            BRASATRA.Focus.GuiSettings.Instance.DockingLayoutExt = dockPanel.SaveLayout();
            BRASATRA.Focus.GuiSettings.Instance.PersistentFormStates = FormStateKeeper.AppSettings.Serialize(false);
        }

        /// <summary>
        /// Multi-select open dialog filtered to gll files or all files; if the dialog is not
        /// confirmed, nothing is imported.
        /// </summary>
        private void OnImportSystemDefinitionClicked(object sender, EventArgs e)
        {
            s4gi.IOpenFileDialog dialog = _context.PivotCache.CreateOpenFileDialog();
            dialog.SetTitle(Strings.ImportSystemDefinitionDialogTitle);
            dialog.SetFileTypes(new s4gi.FileType[] {
                        new s4gi.FileType("gll", Strings.SystemDefintionFileTypeLabel),
                        new s4gi.FileType("*", Strings.FileDialogAllFilesDescription)
                    });
            dialog.SetInitialDirectory(Settings2.LastImportSystemDefinitionsDirectory);
            dialog.SetMultiSelect(true);
            if (!dialog.Validate()) { return; }

            ImportSystemDefinitions(dialog.FileNames.ToArray());
        }

        /// <summary>
        /// Imports the named files through a FileImportRunner with progress reporting. It is public
        /// so callers outside this form can import a list of files.
        /// </summary>
        public void ImportSystemDefinitions(string[] filenames)
        {
            ProgressReporter progress = new ProgressReporter();

            s4fgi.GuiFramework framework = ServiceLocator.GetContainer().Resolve(typeof(s4fgi.GuiFramework)) as s4fgi.GuiFramework;
            IEventPairHandler<int> progressHandler = _context.RetryCounts.Create(progress);

            FileImportRunner runner = new FileImportRunner(
                filenames,
                _keyLookup,
                _systemDefinitionService,
                framework,
                progress,
                progressHandler,
                _context.SheetIndex,
                new VersionInfoDialogPresenter(_context.SheetIndex));

            runner.ImportFiles();
        }
        #endregion

        private s4gi.MessageBoxDialogBase CreateMessageDialog()
        {
            return _context.SheetIndex.CreateMessageBox();
        }

        /// <summary>
        /// Builds the docked views in an order the docking calls depend on: first the container and
        /// its resolved context, then the top view, then windows placed relative to panes that
        /// already exist. The global filter goes below the top view at a third of its size. Levels,
        /// frequency response, time of arrival, distribution, filter and side view go into the
        /// global filter's pane. Rigging goes right of the top view at a quarter, with secondary
        /// properties in its pane.
        /// </summary>
        private void CreateToolWindows()
        {
            // Assign our custom implementation of the dock pane strip factory,
            // so that all tool windows will see our custom implementation of dock pane strip.
            dockPanel.Theme.Extender.DockPaneStripFactory = new PaneStripFactory();

            // The container receives much of this form's shared state, so _dispatcher,
            // _mappingOnFlag, ColorLegend and _globalFilterContent must exist before this call.
            _container = new AudioCoverage.WindsorAppContainer(ServiceLocator.GetContainer(), ThemeManager.CurrentTheme, _scene, _dispatcher, _mappingOnFlag, _primaryValue, _secondaryValue, _tertiaryValue, ColorLegend, _scene.AudienceZoneManager, toolStripStatusLabelMouseSPL, ShowCopyProfileDialog, _scene.RenderWorker, _scene.MappingWorker, _product, _localServer, _panelLogo, _server, _systemDefinitionConverter, _systemDefinitionService, _optionsForwarder);
            _context = _container.ResolveRoot();
            _context.SpillRanges.MembersChanged += OnActiveSourcesChanged;

            new SystemDataTypePublisher(_context.ConditionalFormats, _context.DataValidation, _context.ArrayFormulas, _context.CommentStore, _context.HyperlinkStore, _context.Clock, _context.LoggerFactory).PublishAll();

            _context.DiagnosticsLog.RunAll();
            _windowOwner = _context.ReferenceIndex;
            _scene.SetSelectionRect(_context.FilterState);
            CreateTopView();
            CreateProjectPropertiesView();

            _globalFilterContent.Show(_topView.Pane, DockAlignment.Bottom, 0.33);

            _optionsSource = _context.ProgressReporter;

            _topView.AddToolbar(_context.LifetimeTracker);
            _topView.AddOverlay(_context.ErrorHandler);

            _levelsView = _context.NameResolver;
            _levelsView.ImageCallback = SaveImage;
            _levelsView.Show(_globalFilterContent.Pane, _globalFilterContent);

            CreateObjectPropertiesView();
            _topView.PageSources = _context.PageSources;

            // The side view's content comes from the context's task queue and is hosted in a
            // filter host; the host's view is used as a dock window.
            s4fgi.FilterHost sideViewHost = ServiceLocator.GetContainer().CreateFilterHost(Strings.SideViewLabel, "SideView");
            sideViewHost.SetContent(_context.TaskQueue.View);
            _sideView = (DockContent)(object)sideViewHost.GetView();
            // The Delete key in the top and side views removes the selected object.
            foreach (Form view in new Form[] { _topView, _sideView }) { view.KeyPreview = true; view.KeyDown += OnViewKeyDown; }
            // A left press on a source drawn in the side view selects it, as a press in the top view does.
            ((Control)_context.GridVisualizerFactory.GetViewModel()).MouseDown += OnSideViewMouseDown;

            CreateFrequencyResponseView();
            CreateTimeOfArrivalView();
            CreateDistributionView();

            ((DockContent)_filterPreviewController.ReadState()).Show(_globalFilterContent.Pane, _globalFilterContent);
            _sideView.Show(_globalFilterContent.Pane, _globalFilterContent);

            CreateRiggingView();
            CreateSecondaryPropertiesView();

            _projectProperties.Show(dockPanel);

            // The View and Export menu items find their windows through Tag, so the tags are set
            // only after all windows exist.
            AssignViewMenuTags();
            AssignExportMenuTags();

            if (_topView != null)
            {
                _topView.OverviewOpen = BRASATRA.Focus.GuiSettings.Instance.TopviewOverviewOpen;
                _topView.ColorLegendOpen = BRASATRA.Focus.GuiSettings.Instance.TopviewColorLegendOpen;
            }
        }

        private void OnActiveSourcesChanged(IEnumerable<IPanelModel> panels)
        {
            moveActiveSourcesToolStripMenuItem.Enabled = _context.SpillRanges.IsComplete;
        }

        /// <summary>
        /// Tags double as image sources: OnExportPictureMenuOpening enables an item only if its Tag
        /// is both an IImageSource with data and a DockContent that is not hidden.
        /// </summary>
        private void AssignExportMenuTags() // right side
        {
            exportTopViewToolStripMenuItem.Tag = _topView;
            exportDistributionGraphToolStripMenuItem.Tag = _distributionView;
            exportFrequencyResponseToolStripMenuItem.Tag = _frequencyResponse;
            exportLevelViewToolStripMenuItem.Tag = _levelsView;
            exportRiggingViewToolStripMenuItem.Tag = _riggingView;
            exportTimeOfArrivalToolStripMenuItem.Tag = _timeOfArrival;

            exportFilterToolStripMenuItem.Tag = _filterPreviewController.ReadState();
            exportGlobalFilterToolStripMenuItem.Tag = _globalFilterContent;

            exportSideViewToolStripMenuItem.Tag = _sideView;
        }

        private void AssignViewMenuTags() // left side
        {
            viewAudienceZonePropertiesToolStripMenuItem.Tag = _objectProperties;
            viewProjectPropertiesToolStripMenuItem.Tag = _projectProperties;
            viewDistributionGraphToolStripMenuItem.Tag = _distributionView;
            viewRiggingToolStripMenuItem.Tag = _riggingView;
            secondaryPropertiesToolStripMenuItem.Tag = _secondaryProperties;
            viewFrequencyToolStripMenuItem.Tag = _frequencyResponse;
            viewLevelToolStripMenuItem.Tag = _levelsView;
            viewFilterMenuItem.Tag = _filterPreviewController.ReadState();
            viewGlobalFilterMenuItem.Tag = _globalFilterContent;
            viewTimeOfArrivalMenuItem.Tag = _timeOfArrival;
        }

        private void CreateFrequencyResponseView()
        {
            // Status messages from the chart go to the status label, and its picture export goes
            // through SaveImage, like the other views.
            _frequencyResponse = new FrequencyResponseView(_scene, _context.ChangeNotifier, _optionsForwarder) { StatusSink = ShowStatusMessage, ExportPictureCallback = SaveImage };
            _frequencyResponse.Show(_globalFilterContent.Pane, _globalFilterContent);
        }

        private void CreateTimeOfArrivalView()
        {
            _timeOfArrival = new TimeOfArrivalPanel(_scene, _context.ChangeNotifier, _context.SecondaryDependencies, _optionsForwarder) { StatusCallback = ShowStatusMessage, imageExportCallback = SaveImage };
            _timeOfArrival.Show(_globalFilterContent.Pane, _globalFilterContent);
        }

        private void CreateDistributionView()
        {
            _distributionView = new DistributionView { BarStyle = ColorLegend.GetTvRange(), ExportPictureCallback = SaveImage };

            _distributionView.Show(_globalFilterContent.Pane, _globalFilterContent);

            // distribution has to know where to report status messages
            _distributionView.StatusSink = ShowStatusMessage;
            StaticState.Distribution = _distributionView;
        }

        private void CreateRiggingView()
        {
            // Docked to the right of the top view, which must already be shown.
            _riggingView = new RiggingViewDock(_primaryValue) { Scene = _scene, StatusSink = ShowStatusMessage, ImageCallback = SaveImage };
            _riggingView.Show(_topView.Pane, DockAlignment.Right, 0.25);
        }

        /// <summary>
        /// Placed in the rigging view's pane, so the rigging view must be shown first.
        /// </summary>
        private void CreateSecondaryPropertiesView()
        {
            _secondaryProperties = (DockContent)_context.CustomXml.Create(_context.SecondaryDependencies).Held;
            _secondaryProperties.Show(_riggingView.Pane, _riggingView);
        }

        /// <summary>
        /// Also published in StaticState.PropertiesDock; its StateChanged triggers a recalculation.
        /// </summary>
        private void CreateObjectPropertiesView()
        {
            _objectProperties = new ObjectPropertiesDock(_scene, _primaryValue, _tertiaryValue, _context.PageSources, _context.FormulaParsers, _context.ValueSources, _context.RangeLocks, ShowSourceOptionsDialog, _context.CalculationScheduler, _context.UndoJournal, _context.CellMapper, _context.OperatorTable, _context.DateSerials, _context.NumberFormats, _context.StyleCache, _context.ThemeColors, _context.WorkbookWriter, _context.EventBus, _context.ObjectRegistry, _context.Tracer);
            _objectProperties.StateChanged += OnObjectPropertiesStateChanged;
            StaticState.PropertiesDock = _objectProperties;
            _objectProperties.Show(dockPanel, DockState.DockLeft);
        }

        internal void ShowObjectPanel()
        {
            _objectProperties.Show(dockPanel, DockState.DockLeft);
        }

        private void CreateProjectPropertiesView()
        {
            _projectProperties = new ProjectPropertiesPanel(_product) { ExpertMode = Settings2.ExpertMode, CurrentProject = _scene };

            _projectProperties.Show(dockPanel, DockState.DockLeft);
            StaticState.ProjectProperties = _projectProperties;
        }

        /// <summary>
        /// Builds the top view from context parts, publishes it as StaticState.ResultsPanel, shows
        /// it as a document and subscribes it to RefreshRequested. Image export goes through
        /// SaveImage, and origin requests open the coordinate dialog.
        /// </summary>
        private void CreateTopView()
        {
            _topView = new TopViewDock(_primaryValue, _dispatcher, ThemeManager.CurrentTheme, _context.ValueResolver, _context.RecalcPolicy, _context.DirtyTracker, _context.VolatileRegistry, ColorLegend, _product, _context.FunctionLibrary, _context.ConversionRules, _context.TypeCoercion, _context.ResultStore, _context.ChartLinks, _context.SortState, _context.HashCache, _context.FillCache, _context.NumberCache)
            {
                Font = _product.DefaultFont,
                Scene = _scene
            };

            StaticState.ResultsPanel = _topView;

            _topView.ObjectPropertiesRequested += OnObjectPropertiesRequested;

            _topView.ImageCallback = SaveImage;
            _topView.OriginRequested = ShowCoordinateReadout;
            ((Control)_topView).Enter += OnTopViewEnter;

            _topView.Show(dockPanel, DockState.Document);

            _topView.ShowRuler = Settings2.ShowTopRuler;
            _topView.OverviewOpen = BRASATRA.Focus.GuiSettings.Instance.TopviewOverviewOpen;

            RefreshRequested += _topView.OnRefreshRequested;
        }

        /// <summary>
        /// Shared by the top and side views with KeyPreview set, so Delete removes the scene's
        /// selection whichever child control has focus.
        /// </summary>
        private void OnViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) { _scene.DeleteSelected(); }
        }

        /// <summary>
        /// A source is hit within four pixels of the box around its cells as the side view projects them.
        /// </summary>
        private void OnSideViewMouseDown(object sender, MouseEventArgs e)
        {
            Control canvas = (Control)sender;
            global::Geometry.ViewBounds shown = _context.GridVisualizerFactory.Viewport;
            Paths.PlaneWithCoordinateSystem plane = _container.GetContainer().Resolve<IPositionable>().Location;
            // Each panel's cell ends are mapped back through the frame body and layout inverses
            // and projected onto the side view plane. They are then scaled to pixels: x runs from
            // shown.Min.X across shown.Width, and y is flipped downward from shown.Max.Y. With x
            // spanning 0 to 20 on a 400 px canvas, x = 5 lands at pixel 100.
            Func<IPanelModel, List<PointF>> pixels = panel => panel.Frames.SelectMany(frame => frame.Cells.SelectMany(cell => new[] { cell.Start, cell.End })
                .Select(end => plane.ProjectToPlane(panel.Layout.Inverse(frame.Body.Inverse(end))))).Select(p => new PointF((float)((p.X - shown.Min.X) / shown.Width * canvas.Width), (float)((shown.Max.Y - p.Y) / shown.Height * canvas.Height))).ToList();
            // Only left presses hit-test. Where boxes overlap, the last panel in PageSources.Items
            // wins, and panels with no cells never hit.
            IPanelModel hit = e.Button != MouseButtons.Left ? null : _context.PageSources.Items.LastOrDefault(panel =>
            {
                List<PointF> points = pixels(panel);
                return points.Count > 0 && RectangleF.FromLTRB(points.Min(p => p.X) - 4, points.Min(p => p.Y) - 4, points.Max(p => p.X) + 4, points.Max(p => p.Y) + 4).Contains(e.Location);
            });
            if (hit != null) { _scene.SetSelected(this, (ICanvasItem)hit.Tag); }
        }

        private void OnTopViewEnter(object sender, EventArgs e)
        {
            if (sender.Equals(_topView)) { _topViewActive = true; }
        }

        public void OnObjectPropertiesRequested(object sender, EventArgs e)
        {
            ShowObjectProperties();
        }

        private void OnObjectPropertiesStateChanged()
        {
            RequestRecalculation();
        }

        private void ShowObjectProperties()
        {
            _objectProperties.Show();
            _objectProperties.SelectObjectList(true);
        }

        /// <summary>
        /// IsRunning starts true and is turned off in OnFormShown after startup. GetState snapshots
        /// the scene and SetState restores a snapshot, which is how undo and redo replace the
        /// project.
        /// </summary>
        private void CreateDispatcher()
        {
            _dispatcher = new Persistence2.UndoHistory()
            {
                IsRunning = true,
                GetState = _scene.CreateProjectSnapshot,
                SetState = RestoreProjectSnapshot
            };

            _dispatcher.Changed += OnDispatcherStateChanged;

            RequestRecalculation();

            UpdateCallback = new RefreshCallback(RequestRecalculation);
        }

        /// <summary>
        /// Loading a snapshot replaces the scene's content, so the mapping toolbar's source and
        /// zone lists are rebuilt to match.
        /// </summary>
        private void RestoreProjectSnapshot(CompressedBytes snapshot)
        {
            _scene.LoadProject(snapshot);
            UpdateMappingSelection();
        }

        private void OnDispatcherStateChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void ShowCopyProfileDialog()
        {
            CopyProfileForm form = new CopyProfileForm(_scene, _product) { Font = _product.DefaultFont };
            form.ShowDialog();
        }

        private void ShowSourceOptionsDialog()
        {
            // enable showing waiting mouse cursor
            _dispatcher.IsRunning = true;

            // The source options dialog is shown modally, between the IsRunning changes described
            // by the comments around it.
            FormOptions form = new FormOptions(_scene, _product, _context.FillCache) { Font = _product.DefaultFont };
            form.ShowDialog();

            // disable waiting mouse cursor
            _dispatcher.IsRunning = false;
        }

        private void ShowCoordinateReadout(double x, double y)
        {
            MoveOriginForm form = new MoveOriginForm(x, y) { Font = _product.DefaultFont };
            StaticState.CoordinateReadout = form;
            form.ShowDialog(this);
        }

        /// <summary>
        /// Reads the file's leading string as a property header and accepts only project versions
        /// 2.0, 3.0 and 4.0; other versions show an error and leave the scene as it was. A 2.0 file
        /// is read from that header alone, while 3.0 and 4.0 reopen the file, skip the header and
        /// read the full property store that follows. Then missing images are imported, the scene
        /// loads, missing plugin data is reported and the path is stored, all inside the undo
        /// history's Execute.
        /// </summary>
        private void LoadProject(string filePath)
        {
            bool loaded = false;
            _dispatcher.Execute(() =>
            {
                FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(stream);
                string header = reader.ReadString();
                reader.Close();
                stream.Close();
                Persistence2.PropertyStore bag = new Persistence2.PropertyStore();
                bag.Deserialize(header);

                // A header without this key reads as "0.0", which the version check rejects.
                string version = bag.GetValue("TELVETIXFocusProjectVersion", "0.0");
                if (!new string[] { "2.0", "3.0", "4.0" }.Contains(version))
                {
                    Cursor = Cursors.Default;
                    s4gi.MessageBoxDialogBase incompatible = CreateMessageDialog();
                    incompatible.Text = Strings.ErrorProjectNotCompatible;
                    incompatible.Caption = ProductTitle;
                    incompatible.Icon = s4gi.MessageIconKind.Critical;
                    incompatible.Show();
                    return;
                }

                if (version == "3.0" || version == "4.0")
                {
                    stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    reader = new BinaryReader(stream);
                    reader.ReadString();
                    bag = Persistence2.PropertyStore.ReadFrom(reader);
                    reader.Close();
                    stream.Close();
                }

                // Items whose images are missing are collected first; if any are missing, the
                // splash is closed and an import controller is opened for them before the scene
                // loads.
                List<IImageInfo> missingImages = _context.TimeZoneInfo.ImportItems(bag).ToList();
                if (missingImages.Count > 0)
                {
                    CloseSplashScreen();

                    new ImportControllerFactory(
                        _context.SerializerHost,
                        _context.StylesPart
                    ).CreateController(missingImages).Open();
                }

                _scene.Load(bag, "Project");

                // Lists at most six sources that lack data; with more, an ellipsis and the total
                // count follow, so nine missing gives six names and the count 9.
                if (bag.Diagnostics.MissingComponents.Any())
                {
                    CloseSplashScreen();

                    string caption = "Open Project: Sound Sources Lack Additional Data";
                    string names = Validation.JoinExtensions.JoinLines<string>(bag.Diagnostics.MissingComponents.Take(6).Select(c => c.Subject ?? ""), null);
                    int count = bag.Diagnostics.MissingComponents.Count();
                    string more = count > 6 ? "\r\n...\r\n(" + string.Format(Strings.NumberOfSoundSourcesOverallFormat, count) + ")" : string.Empty;
                    string text = string.Format(Strings.WarningPluginPersistenceDataMissingDuringProjectLoad) + names + more;

                    s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                    dialog.Text = text;
                    dialog.Caption = caption;
                    dialog.Icon = s4gi.MessageIconKind.Warning;
                    dialog.Show();
                }

                _scene.FilePath = filePath;
                loaded = true;
            });
            // Runs after the dispatcher call even when the version check returned early. In that
            // case the previous scene is refreshed again, and keeps its unsaved changes.
            OnProjectLoaded(loaded);
        }

        private static void CloseSplashScreen()
        {
            if (Splash != null && Splash.Visible)
            {
                Splash.FadeOut();
            }
        }

        /// <summary>
        /// Brings views and state in line with the scene after a load, a new project or startup.
        /// The selection goes to the first object or none, the logo shows the first source's owner,
        /// and the view zooms to fit. The undo history is then cleared, so undo cannot step back
        /// into the previous project.
        /// </summary>
        private void OnProjectLoaded(bool loaded = true)
        {
            _distributionView.ResetDistribution();
            UpdateMappingSelection();

            List<ICanvasItem> objects = _scene.GetAllObjects();
            if (objects.Count > 0)
            {
                _scene.SetSelected(this, objects[0]);
            }
            else
            {
                _scene.SetSelected(this, null);
            }

            _scene.RaiseProperty(new ProjectChangedEventArgs2(Access.Loaded));

            if (_scene.SoundSourcesManager.Count > 0)
            {
                _panelLogo.CurrentSystem = _scene.SoundSourcesManager.Items[0].Owner;
            }
            else
            {
                _panelLogo.CurrentSystem = null;
            }

            _topView.ZoomToFit(false);
            _scene.SoundSourcesManager.Commit();
            _scene.RaiseOwnerChanged(this);

            // The project as loaded or new, with the mapping selection set above and any upgrade, is
            // snapshotted at once, so neither counts as an unsaved change.
            if (loaded)
            {
                _scene.SnapshotProject();
            }

            _dispatcher.ClearHistory();
            RequestRecalculation();
            UpdateTitle();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Copies the scene's selected sources and areas first, then hands the groups and zones to
        /// the toolbar, then re-checks the copied selections; a null list skips its re-check.
        /// </summary>
        private void UpdateMappingSelection()
        {
            List<ISoundSourceItem> sources = _scene.SoundSources == null ? null : new List<ISoundSourceItem>(_scene.SoundSources);
            List<IShapeModel> areas = _scene.AudienceAreas == null ? null : new List<IShapeModel>(_scene.AudienceAreas);

            _mappingToolbar.SoundSourceGroups = _scene.SoundSourcesManager.Layers;
            if (sources != null)
            {
                _mappingToolbar.CheckSources(sources);
            }

            _mappingToolbar.AudienceAreaGroups = _scene.AudienceZoneManager.Shapes;
            _mappingToolbar.SetAudienceZones(_scene.AudienceZones);
            if (areas != null)
            {
                _mappingToolbar.CheckAudienceAreas(areas);
            }
        }

        /// <summary>
        /// Stores the toolbar's values in the settings. Setting Frequency, Bandwidth and Weighting
        /// raises PropertyChanged, and OnSettingsPropertyChanged copies them into the fields
        /// GetBandRange reads. The scene's selection follows the toolbar, and with no sources
        /// selected the mapping is refreshed at once. The chart views reset and RefreshRequested is
        /// raised.
        /// </summary>
        private void OnMappingSettingsChanged(object sender, EventArgs e)
        {
            Settings2.MappingSettingsFrequency = _mappingToolbar.Frequency;
            Settings2.MappingSettingsMappingOn = _mappingToolbar.MappingEnabled;
            Settings2.MappingSettingsBandwidth = (int)_mappingToolbar.Bandwidth;
            Settings2.MappingSettingsWeighting = (int)_mappingToolbar.Weighting;
            Settings2.MappingSettingsRelative = _mappingToolbar.RelativeRangeEnabled;
            Settings2.MappingSettingsRelativeRangeDb = _mappingToolbar.RelativeRange;

            _scene.SoundSources = _mappingToolbar.SelectedSoundSources;
            _scene.AudienceAreas = _mappingToolbar.SelectedAudienceAreas;

            if (_scene.SoundSources.Count == 0)
            {
                _topView.RefreshMapping();
            }

            _frequencyResponse.ResetView();
            _frequencyResponse.RefreshVisibility();
            _timeOfArrival.ResetChart();
            _timeOfArrival.UpdateVisibility();

            RaiseRefreshRequested();

            _mappingOnFlag.Value = Settings2.MappingSettingsMappingOn;
        }

        /// <summary>
        /// IsRunning is on while the scene resets and the new-project state is applied, and off
        /// afterwards.
        /// </summary>
        private void OnNewProjectClicked(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges()) { return; }

            _dispatcher.IsRunning = true;
            _scene.Reset();
            OnProjectLoaded();
            _dispatcher.IsRunning = false;
        }

        /// <summary>
        /// The chosen file's folder is remembered as LastUsedProjectDirectory before the project
        /// opens.
        /// </summary>
        private void OnOpenProjectClicked(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges()) { return; }

            s4gi.IOpenFileDialog dialog = _context.PivotCache.CreateOpenFileDialog();
            dialog.SetTitle(Strings.OpenProjectTitle);
            dialog.SetFileTypes(_product.FeatureList);
            dialog.SetInitialDirectory(ProjectLocator.FindProjectDirectory());
            if (!dialog.Validate()) { return; }

            string fileName = dialog.FileNames.First();
            Settings2.LastUsedProjectDirectory = Path.GetDirectoryName(fileName);
            OpenProjectFile(fileName);
        }

        /// <summary>
        /// A LocalServerException shows version information and keeps the recent-files entry; any
        /// other failure removes the entry and reports the message. The file joins the recent list
        /// only after LoadProject returns.
        /// </summary>
        private void OpenProject(string fileName)
        {
            Cursor = Cursors.WaitCursor;

            try
            {
                LoadProject(fileName);
                _recentFiles.AddEntry(fileName);
            }
            catch (s4syno.LocalServerException)
            {
                new VersionInfoDialogPresenter(_context.SheetIndex).Show();
            }
            catch (Exception ex)
            {
                _recentFiles.RemoveEntry(fileName);

                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.ErrorLoadProject, fileName, ex.Message);
                dialog.Caption = ProductTitle;
                dialog.Buttons = s4gi.MessageButtonsKind.Ok;
                dialog.Icon = s4gi.MessageIconKind.Critical;
                dialog.Show();
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reopens the options dialog on the subpage last stored in the settings.
        /// </summary>
        public void OnOptionsClicked(object sender, EventArgs e)
        {
            ShowOptionsDialog((ChangeKind)Settings2.LastOptionsSubpage);
        }

        /// <summary>
        /// Sets up the toolbar from the stored settings and places its strip in the top tool panel.
        /// It needs _dispatcher and _scene, so the constructor calls it after CreateDispatcher.
        /// </summary>
        private void CreateMappingToolbar()
        {
            _mappingToolbar = new MappingSettingsToolbar(_dispatcher)
            {
                FrequencyResolution = _scene.ContextB,
                AdvancedMode = Settings2.ExpertMode,
                MappingEnabled = Settings2.MappingSettingsMappingOn,
                Frequency = Settings2.MappingSettingsFrequency,
                Bandwidth = (ScaleMode)Settings2.MappingSettingsBandwidth,
                Weighting = (PlaybackState)Settings2.MappingSettingsWeighting
            };

            _mappingToolbar.SetRelativeRanges(Settings2.MappingSettingsRelativeRanges);
            _mappingToolbar.RelativeRangeEnabled = Settings2.MappingSettingsRelative;
            _mappingToolbar.RelativeRange = Settings2.MappingSettingsRelativeRangeDb;

            toolStripContainer1.TopToolStripPanel.Controls.Add(_mappingToolbar.MappingToolStrip);

            _mappingToolbar.SelectionChanged += OnMappingSettingsChanged;
            _mappingToolbar.SoundSourceGroupsChanged += OnSoundSourceGroupsChanged;
            _mappingToolbar.AudienceAreaGroupsChanged += OnAudienceAreaGroupsChanged;

            StaticState.MappingToolbar = _mappingToolbar; // hand over to fitnesse
        }

        /// <summary>
        /// Changes to the group lists only trigger a recalculation; the selection itself is handled
        /// in OnMappingSettingsChanged.
        /// </summary>
        private void OnAudienceAreaGroupsChanged(object sender, EventArgs e)
        {
            RequestRecalculation();
        }

        private void OnSoundSourceGroupsChanged(object sender, EventArgs e)
        {
            RequestRecalculation();
        }

        private void OnSceneSaved(object sender, EventArgs e)
        {
            RaiseRefreshRequested();
        }

        /// <summary>
        /// Explicit requests open the object properties, and finished drags, drawings and GUI edits
        /// trigger a recalculation; other triggers are ignored.
        /// </summary>
        private void OnScenePropertyChanged(object sender, ProjectChangedEventArgs2 e)
        {
            if (e.trigger == ProjectChangedStage.ExplicitShowObjectProperties)
            {
                ShowObjectProperties();
            }

            // redraw always, when position was applied
            if (e.trigger == ProjectChangedStage.FinishedDragging ||
                e.trigger == ProjectChangedStage.FromGUI ||
                e.trigger == ProjectChangedStage.FinishedDrawing)
            {
                RequestRecalculation();
            }
        }

        /// <summary>
        /// Forces all items in the calculation manager to refresh.
        /// </summary>
        private void RequestRecalculation()
        {
            if (_dispatcher != null)
            {
                _dispatcher.Start();
            }
        }

        /// <summary>
        /// Writes the version keys and saves, then lets the scene add its content under "Project"
        /// and saves again in binary form. Version "4.0" is one LoadProject accepts and reads
        /// through PropertyStore.ReadFrom. The snapshot afterwards makes the saved state the
        /// unmodified baseline, so the title loses its asterisk.
        /// </summary>
        private void SaveProject(string fileName)
        {
            _projectProperties.RefreshAllFields();

            Persistence2.PropertyStore bag = new Persistence2.PropertyStore();
            bag.SetValue("TELVETIXFocusVersion", ProductTitleLong);
            bag.SetValue("TELVETIXFocusProjectVersion", "4.0");
            bag.Save(fileName);

            _scene.Save(bag, "Project");

            bag.Save(fileName, Persistence2.PropertyStore.SaveFormat.Binary, true);
            _scene.FilePath = fileName;
            _scene.SnapshotProject(); // project changed

            UpdateTitle();
        }

        /// <summary>
        /// Keeps the change-system and array-preset items, the logo panel and the voltage label in
        /// step with the newly selected source, or clears them when none is selected.
        /// </summary>
        private void OnSceneOwnerChanged(object sender, EventArgs e)
        {
            changeSystemToolStripMenuItem.Enabled = _scene.SelectedSoundSource != null;
            bool editable = _scene.SelectedSoundSource is IEditableSoundSource;
            bool array = _scene.SelectedSoundSource is ExternalSourceAdapter && (_scene.SelectedSoundSource as ExternalSourceAdapter).IsArray;
            arrayPresetsToolStripMenuItem.Enabled = editable || array;

            if (_scene.SelectedSoundSource != null)
            {
                OnCursorObjectChanged(this, _scene.SelectedSoundSource.Owner);
                OnSoundSourceInputChanged(_scene.SelectedSoundSource, new EventArgs());
            }
            else
            {
                OnCursorObjectChanged(this, null);
                toolStripStatusLabelInputVoltage.Visible = false;
            }
        }

        /// <summary>
        /// Updates the toolbar's zones only for finished drags, drawings or GUI edits that change a
        /// profile or remove a profile area; other stages and change types are ignored.
        /// </summary>
        private void OnStageChanged(object sender, AudienceZoneChangedEventArgs2 e)
        {
            if (
                e.Stage != ProjectChangedStage.FinishedDragging &&
                e.Stage != ProjectChangedStage.FinishedDrawing &&
                e.Stage != ProjectChangedStage.FromGUI)

                return;

            if ((e.ChangeTypes & (AudienceZoneChangedTypes.Profile | AudienceZoneChangedTypes.ProfileAreaRemoved)) == 0) { return; }

            if (_mappingToolbar != null)
            {
                _mappingToolbar.SetAudienceZones(_scene.AudienceZones);
            }
        }

        private void OnZoneMembershipChanged(object sender, FlagAndTarget e)
        {
            if (_mappingToolbar != null)
            {
                _mappingToolbar.SetAudienceZones(_scene.AudienceZones);
            }
        }

        private void RaiseRefreshRequested()
        {
            if (RefreshRequested != null)
            {
                RefreshRequested(this, new EventArgs());
            }
        }

        private void OnRedoClicked(object sender, EventArgs e)
        {
            if (_dispatcher.CanRedo)
            {
                ApplyHistoryStep(_dispatcher.Redo);
            }
        }

        /// <summary>
        /// Toggles the reset request, and a second click withdraws it without a prompt. Answering
        /// anything but Yes keeps the request, so the reset still happens at the next normal close.
        /// On Yes, the arguments after the executable are re-quoted with inner quotes stripped, the
        /// application exits, and a new instance starts unless a form cancelled the exit.
        /// </summary>
        private void OnResetLayoutClicked(object sender, EventArgs e)
        {
            _resetLayoutRequested = !_resetLayoutRequested;
            if (!_resetLayoutRequested) { return; }

            s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
            dialog.Text = Strings.InfoDefaultSettingsOnRestart;
            dialog.Caption = ProductTitle;
            dialog.Buttons = s4gi.MessageButtonsKind.YesNo;
            dialog.Icon = s4gi.MessageIconKind.Info;
            if (dialog.Show() != s4gi.MessageResult.Yes) { return; }

            string arguments = string.Empty;
            string[] args = Environment.GetCommandLineArgs();
            for (int j = 1; j < args.Length; j++)
            {
                arguments += "\"" + args[j].Replace("\"", "") + "\" ";
            }

            CancelEventArgs cancel = new CancelEventArgs();
            Application.Exit(cancel);
            if (!cancel.Cancel)
            {
                System.Diagnostics.Process.Start(Application.ExecutablePath, arguments);
            }
        }

        private void OnSaveAsClicked(object sender, EventArgs e)
        {
            SaveProjectAs();
        }

        /// <summary>
        /// Returns true only after a confirmed dialog and a successful save; then the title, the
        /// last directory and the recent list are updated. A save error is reported and false
        /// returned.
        /// </summary>
        private bool SaveProjectAs()
        {
            s4gi.ISaveFileDialog request = _context.NamedRanges.CreateSaveFileDialog();

            request.SetInitialDirectory(ProjectLocator.FindProjectDirectory());
            request.SetFileName(_product.ProductIcon);
            request.SetTitle(Strings.WindowTitleSaveProjectAs);
            request.SetFileTypes(_product.OpenFileExtensions);

            // For a project that has a file, the dialog opens in that file's folder if it still
            // exists and suggests its name with the default save extension.
            if (_scene != null && _scene.FilePath != "")
            {
                if (Directory.Exists(Path.GetDirectoryName(_scene.FilePath)))
                    request.SetInitialDirectory(Path.GetDirectoryName(_scene.FilePath));

                string fileName = Path.ChangeExtension(_scene.FilePath, _product.DefaultSaveExtension);
                request.SetFileName(Path.GetFileName(fileName));
            }

            if (!request.Validate()) { return false; }

            try
            {
                SaveProject(request.SelectedFileName);
                UpdateTitle();
                Settings2.LastUsedProjectDirectory = Path.GetDirectoryName(request.SelectedFileName);
                _recentFiles.AddEntry(request.SelectedFileName);

                return true;
            }
            catch (Exception ex)
            {
                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.ErrorSaveProject, request.SelectedFileName, ex.Message);
                dialog.Caption = ProductTitle;
                dialog.Icon = s4gi.MessageIconKind.Critical;
                dialog.Show();
            }

            return false;
        }

        /// <summary>
        /// Saves in place only when the path ends with the default save extension; any other path,
        /// including an empty one, goes through Save As.
        /// </summary>
        private void OnSaveClicked(object sender, EventArgs e)
        {
            if (_scene.FilePath.Length > 0 && _scene.FilePath.EndsWith("." + _product.DefaultSaveExtension))
            {
                try { SaveProject(_scene.FilePath); }
                catch (Exception ex)
                {
                    s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                    dialog.Text = string.Format(Strings.ErrorSaveProject, _scene.FilePath, ex.Message);
                    dialog.Caption = ProductTitle;
                    dialog.Icon = s4gi.MessageIconKind.Critical;
                    dialog.Show();
                }
            }
            else
            {
                OnSaveAsClicked(sender, e);
            }
        }

        private void OnScaleToFitClicked(object sender, EventArgs e)
        {
            _topView.ZoomToFit(true);
        }

        /// <summary>
        /// Steps through the scene's objects with wraparound. With 3 objects and the last selected,
        /// Next gives (2 + 1 + 3) % 3 = 0, the first. With nothing selected, Previous uses step 0,
        /// so (-1 + 0 + 3) % 3 = 2 selects the last, while Next selects the first.
        /// </summary>
        private void OnSelectObjectClicked(object sender, EventArgs e)
        {
            List<ICanvasItem> objects = _scene.GetAllObjects();

            if (objects.Count == 0)
            {
                return;
            }

            int current = objects.IndexOf(_scene.Selected);
            int step = sender == selectNextObjectToolStripMenuItem ? 1 : -1;
            if (current < 0 && step < 0)
                step = 0;

            int next = (current + step + objects.Count) % objects.Count;
            _scene.SetSelected(this, objects[next]);
        }

        /// <summary>
        /// Keeps the cached fields and views in step with single setting changes. Colour spectrum
        /// and limit settings return at once, and names not listed below are ignored.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("MappingColorSpectrum") ||
                e.PropertyName.StartsWith("MappingLowerLimit") ||
                e.PropertyName.StartsWith("MappingUpperLimit"))
                return;

            switch (e.PropertyName)
            {
                case "MetricUnits":
                    {
                        Persistence2.Units.IsMeterSystem = Settings2.MetricUnits;
                        break;
                    }
                case "MappingSettingsResolution":
                    {
                        _scene.AudienceZoneManager.RefreshZones();
                        break;
                    }
                case "MappingSettingsBandwidth":
                    {
                        _bandwidth = Settings2.MappingSettingsBandwidth;
                        Settings2.FrequencyView_BandResolution = _bandwidth == 0 ? 1 : 2;
                        break;
                    }
                case "MappingSettingsWeighting":
                    {
                        _weighting = Settings2.MappingSettingsWeighting;
                        break;
                    }
                case "MappingSettingsFrequency":
                    {
                        _frequency = Settings2.MappingSettingsFrequency;
                        break;
                    }
                case "CalculationInputSignalType":
                    {
                        _scene.InputSignalType = (eaba.SpectrumContext.InputSignalType)Settings2.CalculationInputSignalType;
                        break;
                    }
                case "CalculationAccuracy":
                    {
                        // The mapping is reset after the scene's calculation accuracy changes.
                        _scene.CalculationAccuracy = (s3.LogScaleFactory.LogResolution)Settings2.CalculationAccuracy;
                        _topView.ResetMapping();
                        break;
                    }
                case "ExpertMode":
                    {
                        ApplyExpertMode(true);
                        break;
                    }
                case "ShowTopRuler":
                    {
                        _topView.ShowRuler = Settings2.ShowTopRuler;
                        break;
                    }
                case "RiggingShowDimensions":
                    {
                        _riggingView.Refresh();
                        break;
                    }
                case "AudienceZone_RotateAroundMiddleInsteadOfFront":
                    {
                        ZoneLayout.AutoSortEnabled = Settings2.AudienceZone_RotateAroundMiddleInsteadOfFront;
                        break;
                    }
                case "LastLowerHeightLimit":
                    {
                        ScaleLimits.DefaultLowerLimit = Settings2.LastLowerHeightLimit;
                        break;
                    }
                case "LastUpperHeightLimit":
                    {
                        ScaleLimits.DefaultUpperLimit = Settings2.LastUpperHeightLimit;
                        break;
                    }
                case "MappingSettingsMappingOn":
                    {
                        // clear distribution when mapping is off
                        if (!Settings2.MappingSettingsMappingOn)
                        {
                            _distributionView.ResetDistribution();
                            _topView.RefreshMapping();
                        }
                        else
                        {
                            _topView.RefreshMapping();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Fitnesse hookup for dis-/enabling expert mode.
        /// </summary>
        /// <param name="storeVisibility">If <c>true</c>, the visibility of the expert windows is stored and restored.</param>
        private void ApplyExpertMode(bool storeVisibility)
        {
            // Turning expert mode off hides the filter, global filter and time-of-arrival windows
            // and removes their menu entries. Turning it on puts the entries back, before
            // toolStripSeparatorBelowFloatShowHide or after the frequency items. With
            // storeVisibility, each window's visibility before hiding is saved to the settings.
            _mappingToolbar.AdvancedMode = Settings2.ExpertMode;
            _projectProperties.ExpertMode = Settings2.ExpertMode;
            _scene.SoundSourcesManager.IsDirty = !Settings2.ExpertMode;

            if (!Settings2.ExpertMode)
            {
                if (storeVisibility)
                {
                    Settings2.ExpertMode_FilterVisible = !_filterContent.IsHidden && _filterContent.DockPanel != null;
                }

                _filterContent.Hide();
                viewToolStripMenuItem.DropDownItems.Remove(viewFilterMenuItem);
            }
            else
            {
                if (!viewToolStripMenuItem.DropDownItems.Contains(viewFilterMenuItem))
                {
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripSeparatorBelowFloatShowHide), viewFilterMenuItem);
                }

                if (storeVisibility
                    && Settings2.ExpertMode_FilterVisible
                    && _filterContent.IsHidden ||
                    _filterContent.DockPanel == null)
                {
                    IDockContent active = _filterContent.PanelPane != null ? _filterContent.PanelPane.ActiveContent : null;

                    _filterContent.Show();
                    if (active != null)
                    {
                        _filterContent.PanelPane.ActiveContent = active;
                    }
                }
            }

            if (!Settings2.ExpertMode)
            {
                if (storeVisibility)
                {
                    Settings2.ExpertMode_GlobalFilterVisible = !_globalFilterContent.IsHidden && _globalFilterContent.DockPanel != null;
                }

                _globalFilterContent.Hide();
                viewToolStripMenuItem.DropDownItems.Remove(viewGlobalFilterMenuItem);
            }
            else
            {
                if (!viewToolStripMenuItem.DropDownItems.Contains(viewGlobalFilterMenuItem))
                {
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripSeparatorBelowFloatShowHide), viewGlobalFilterMenuItem);
                }

                if (storeVisibility
                    && Settings2.ExpertMode_GlobalFilterVisible
                    && _globalFilterContent.IsHidden ||
                     _globalFilterContent.DockPanel == null)
                {
                    IDockContent active = _globalFilterContent.PanelPane != null ? _globalFilterContent.PanelPane.ActiveContent : null;

                    _globalFilterContent.Show();
                    if (active != null)
                    {
                        _globalFilterContent.PanelPane.ActiveContent = active;
                    }
                }
            }

            if (!Settings2.ExpertMode)
            {
                if (storeVisibility)
                {
                    Settings2.ExpertMode_TimeOfArrivalVisible = !_timeOfArrival.IsHidden && _timeOfArrival.DockPanel != null;
                }

                // The time-of-arrival window is hidden only when it was stored as visible.
                if (Settings2.ExpertMode_TimeOfArrivalVisible)
                {
                    _timeOfArrival.Hide();
                }

                viewToolStripMenuItem.DropDownItems.Remove(viewTimeOfArrivalMenuItem);
                exportPictureToolStripMenuItem.DropDownItems.Remove(exportTimeOfArrivalToolStripMenuItem);
            }
            else
            {
                if (!viewToolStripMenuItem.DropDownItems.Contains(viewTimeOfArrivalMenuItem))
                {
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(viewFrequencyToolStripMenuItem) + 1, viewTimeOfArrivalMenuItem);
                }

                if (!exportPictureToolStripMenuItem.DropDownItems.Contains(exportTimeOfArrivalToolStripMenuItem))
                {
                    exportPictureToolStripMenuItem.DropDownItems.Insert(exportPictureToolStripMenuItem.DropDownItems.IndexOf(exportFrequencyResponseToolStripMenuItem) + 1, exportTimeOfArrivalToolStripMenuItem);
                }

                // When restoring, the active tab of the window's pane, or of the frequency pane,
                // is remembered and reactivated after Show, so the restored window does not
                // replace the tab that was in front.
                if (storeVisibility && Settings2.ExpertMode_TimeOfArrivalVisible)
                {
                    IDockContent active = _timeOfArrival.PanelPane != null ? _timeOfArrival.PanelPane.ActiveContent : null;
                    if (active == null)
                    {
                        active = _frequencyResponse.PanelPane != null ? _frequencyResponse.PanelPane.ActiveContent : null;
                    }

                    if (_timeOfArrival.PanelPane == null)
                    {
                        // A time-of-arrival window without a pane is placed in the frequency
                        // response pane.
                        _timeOfArrival.Show(_frequencyResponse.PanelPane, _frequencyResponse);
                    }
                    else
                    {
                        _timeOfArrival.Show();
                    }

                    if (active != null)
                    {
                        _timeOfArrival.PanelPane.ActiveContent = active;
                    }
                }
            }
        }

        private void OnUndoClicked(object sender, EventArgs e)
        {
            if (_dispatcher.CanUndo)
            {
                ApplyHistoryStep(_dispatcher.Undo);
            }
        }

        /// <summary>
        /// Runs an undo or redo step with the selection cleared, because the step reloads the scene
        /// from a snapshot. Afterwards the selection is restored by identifier, or stays empty when
        /// Guid.Empty was stored. The window owner and wait cursor are held for the duration of the
        /// step.
        /// </summary>
        private void ApplyHistoryStep(RefreshCallback step)
        {
            _windowOwner.SetOwner(dockPanel);

            Cursor previousCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            Guid selectedId = _scene.Selected == null ? Guid.Empty : _scene.Selected.Identifier;
            _scene.SetSelected(this, null);
            step();
            _scene.SoundSourcesManager.Commit();
            _scene.RaiseOwnerChanged(this);
            _scene.SelectByGuid(selectedId);

            Cursor = previousCursor;
            _windowOwner.ReleaseOwner();
        }

        /// <summary>
        /// item.Checked holds the state set by OnViewMenuOpening, so !item.Checked is the requested
        /// state. Rigging and secondary properties switch their stored setting; other windows are
        /// shown, as a document if never docked, or hidden.
        /// </summary>
        private void OnToggleToolWindowClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            if (item.Tag is DockContent)
            {
                if (((object)_riggingView).Equals(item.Tag))
                {
                    GuiSettings.RiggingEnabled = !item.Checked;
                    UpdateRiggingVisibility();
                }
                else if (((object)_secondaryProperties).Equals(item.Tag))
                {
                    GuiSettings.SecondaryPropertiesEnabled = !item.Checked;
                    item.Checked = !item.Checked;
                    UpdateSecondaryPropertiesVisibility();
                }
                else
                {
                    DockContent content = (DockContent)item.Tag;
                    // if not hidden and visible (not floating away)
                    if (content.IsHidden || content.DockPanel == null)
                    {
                        if (content.DockPanel == null)
                        {
                            content.Show(dockPanel, DockState.Document);
                        }
                        else
                        {
                            content.Show(content.DockPanel);
                        }
                    }
                    else
                    {
                        content.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the changing parts of the View menu on each opening: check marks, the secondary
        /// properties caption and one entry per stored window layout.
        /// </summary>
        private void OnViewMenuOpening(object sender, EventArgs e)
        {
            // secondary props might have been closed manually
            if (GuiSettings.SecondaryPropertiesEnabled != secondaryPropertiesToolStripMenuItem.Checked)
            {
                secondaryPropertiesToolStripMenuItem.Checked = GuiSettings.SecondaryPropertiesEnabled;
            }

            // When the window's own text differs from the default title, that text is appended in
            // parentheses after the title.
            if (_secondaryProperties.Text == Strings.SecondaryPropertiesTitle)
            {
                secondaryPropertiesToolStripMenuItem.Text = Strings.SecondaryPropertiesTitle;
            }
            else
            {
                secondaryPropertiesToolStripMenuItem.Text = Strings.SecondaryPropertiesTitle + " (" + _secondaryProperties.Text + ")";
            }
            resetLayoutToolStripMenuItem.Checked = _resetLayoutRequested;

            // enable/ disable subitems
            for (int i = 0; i < viewToolStripMenuItem.DropDownItems.Count; i++)
            {
                if (viewToolStripMenuItem.DropDownItems[i] is ToolStripMenuItem)
                {
                    ToolStripMenuItem item = (ToolStripMenuItem)viewToolStripMenuItem.DropDownItems[i];

                    if (((object)_riggingView).Equals(item.Tag))
                    {
                        // While the source manager is not loaded, the rigging item is disabled and
                        // its check shows only the stored setting.
                        item.Enabled = _scene != null && _scene.SoundSourcesManager.IsLoaded;
                        if (item.Enabled)
                            item.Checked = GuiSettings.RiggingEnabled && !_riggingView.IsHidden && _riggingView.DockPanel != null;
                        else
                            item.Checked = GuiSettings.RiggingEnabled;
                    }
                    else if (!((object)_secondaryProperties).Equals(item.Tag) && item.Tag is DockContent)
                    {
                        DockContent content = (DockContent)item.Tag;
                        bool hidden = content.IsHidden || content.DockPanel == null;
                        item.Checked = !hidden;
                    }
                }
            }

            // build window layout presets
            List<string> layoutNames = _windowLayouts.GetLayoutNames();

            // Store and replace are enabled by the layout store's state; the end separator shows
            // only when layouts exist.
            storeLayoutToolStripMenuItem.Enabled = !_windowLayouts.HasContiguousOrdinals();
            replaceToolStripMenuItem.Enabled = layoutNames.Count > 0;
            toolStripMenuItemLayoutSeparatorEnd.Visible = layoutNames.Count > 0;

            // unsubscribe from old menu items
            if (_layoutMenuItems != null)
            {
                foreach (ToolStripMenuItem item in _layoutMenuItems)
                {
                    item.Click -= OnLayoutClicked;
                    viewToolStripMenuItem.DropDownItems.Remove(item);
                }
            }
            if (_removeLayoutMenuItems != null)
            {
                foreach (ToolStripMenuItem item in _removeLayoutMenuItems)
                {
                    item.Click -= OnRemoveLayoutClicked;
                }
            }
            if (_replaceLayoutMenuItems != null)
            {
                foreach (ToolStripMenuItem item in _replaceLayoutMenuItems)
                {
                    item.Click -= OnReplaceLayoutClicked;
                }
            }

            _layoutMenuItems = new List<ToolStripMenuItem>();
            _removeLayoutMenuItems = new List<ToolStripMenuItem>();
            _replaceLayoutMenuItems = new List<ToolStripMenuItem>();

            // add new ones
            foreach (string layoutName in layoutNames)
            {
                // The layout named by Strings.WindowLayoutsEq is listed only in expert mode.
                if (layoutName != Strings.WindowLayoutsEq ||
                    Settings2.ExpertMode)
                {
                    int ordinal = _windowLayouts.GetLayoutOrdinal(layoutName);
                    // Ordinals below 10 get an ampersand, so the digit becomes the access key, as
                    // in "&3 Stage"; ordinals of 10 and above get none.
                    ToolStripMenuItem layoutItem = new ToolStripMenuItem((ordinal < 10 ? "&" : "") + ordinal + " " + layoutName)
                    {
                        Tag = _windowLayouts.GetLayoutSettings(layoutName)
                    };

                    // Keys.F1 is 0x70, so 0x6F + ordinal gives Ctrl+F1 for ordinal 1 up to
                    // Ctrl+F12 for 12; higher ordinals get no shortcut.
                    if (ordinal <= 12)
                    {
                        layoutItem.ShortcutKeys = Keys.Control | (Keys)(0x6F + ordinal);
                    }

                    layoutItem.Click += OnLayoutClicked;

                    _layoutMenuItems.Add(layoutItem);
                    // Each layout item is inserted just before the end separator, so the items
                    // keep the order of layoutNames.
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripMenuItemLayoutSeparatorEnd), layoutItem);

                    ToolStripMenuItem removeItem = new ToolStripMenuItem((ordinal < 10 ? "&" : "") + ordinal + " " + layoutName)
                    {
                        Tag = layoutName
                    };
                    removeItem.Click += OnRemoveLayoutClicked;
                    _removeLayoutMenuItems.Add(removeItem);

                    ToolStripMenuItem replaceItem = new ToolStripMenuItem((ordinal < 10 ? "&" : "") + ordinal + " " + layoutName)
                    {
                        Tag = layoutName
                    };
                    replaceItem.Click += OnReplaceLayoutClicked;
                    _replaceLayoutMenuItems.Add(replaceItem);
                }
            }

            // sub-buttons which can't be added via designer
            removeWindowLayoutToolStripMenuItem.DropDownItems.Clear();
            removeWindowLayoutToolStripMenuItem.DropDownItems.AddRange(_removeLayoutMenuItems.ToArray());
            removeWindowLayoutToolStripMenuItem.Enabled = removeWindowLayoutToolStripMenuItem.DropDownItems.Count > 0;

            replaceToolStripMenuItem.DropDownItems.Clear();
            replaceToolStripMenuItem.DropDownItems.AddRange(_replaceLayoutMenuItems.ToArray());
            replaceToolStripMenuItem.Enabled = replaceToolStripMenuItem.DropDownItems.Count > 0;

            toolStripMenuItemLayoutSeparatorEnd.Visible = _layoutMenuItems.Count > 0;
        }

        /// <summary>
        /// Captures the current dock layout before the dialog, then stores it in place of the old
        /// layout under the name entered in the dialog; a negative result reports an invalid or
        /// duplicate name.
        /// </summary>
        private void OnReplaceLayoutClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null && item.Tag is string && (string)item.Tag != "")
            {
                string layoutName = (string)item.Tag;
                string layoutSettings = _windowLayouts.GetLayoutSettings(layoutName);

                // get name from user
                SaveWindowLayoutForm form = new SaveWindowLayoutForm() { Font = _product.DefaultFont };
                string currentLayout = dockPanel.SaveLayout();

                form.SetLayoutAndIndex(layoutSettings, layoutName, _windowLayouts.GetLayoutOrdinal(layoutName));
                if (form.ShowDialog(this) != DialogResult.OK) { return; }

                if (_windowLayouts.ReplaceLayout(layoutName, form.LayoutName, currentLayout) < 0)
                {
                    s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                    dialog.Text = "Error while saving the current Window Layout. Invalid or already existing name.";
                    dialog.Icon = s4gi.MessageIconKind.Critical;
                    dialog.Show();
                }
            }
        }

        private void OnRemoveLayoutClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null && item.Tag is string && (string)item.Tag != "")
            {
                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.WindowLayoutsRemove, item.Tag);
                dialog.Caption = ProductTitle;
                dialog.Buttons = s4gi.MessageButtonsKind.YesNo;
                if (dialog.Show() == s4gi.MessageResult.Yes)
                {
                    _windowLayouts.RemoveLayout((string)item.Tag);
                }
            }
        }

        private void OnAutoSplayClicked(object sender, EventArgs e)
        {
            if (_scene.Selected is ISoundSourceItem)
            {
                ISoundSourceItem source = _scene.Selected as ISoundSourceItem;
                EventRunner.Optional<s4soas.ISearchContext> system = FindSystemSource(source);
                if (system.HasValue)
                {
                    new TiltLineBuilder(_scene, system.Value, source.Effects, _context.CellMapper).Show();
                }
            }
        }

        /// <summary>
        /// Tag holds the stored layout string, not its name as the remove and replace items do. The
        /// secondary properties handler is detached during LoadLayout, so layout changes do not
        /// switch its setting off. Expert mode is applied again afterwards, since the loaded layout
        /// can show expert windows.
        /// </summary>
        private void OnLayoutClicked(object sender, EventArgs e)
        {
            _windowOwner.SetOwner(dockPanel);

            Cursor previousCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null && item.Tag is string && (string)item.Tag != "")
            {
                _secondaryProperties.DockStateChanged -= OnSecondaryPropertiesDockStateChanged;
                dockPanel.LoadLayout((string)item.Tag, GetDockContent);
                _secondaryProperties.DockStateChanged += OnSecondaryPropertiesDockStateChanged;

                UpdateSecondaryPropertiesVisibility();
                UpdateRiggingVisibility();
            }

            ApplyExpertMode(false);

            _windowOwner.ReleaseOwner();
            Cursor = previousCursor;
        }

        /// <summary>
        /// Writes the raw WindowLayouts setting string to the chosen text file.
        /// </summary>
        private void OnSaveLayoutsToFileClicked(object sender, EventArgs e)
        {
            if (windowLayoutsInTextdateiSpeichernFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                StreamWriter stream = new StreamWriter(windowLayoutsInTextdateiSpeichernFileDialog.FileName);
                stream.Write(Settings2.WindowLayouts);
                stream.Close();
            }
        }

        private void ShowStatusMessage(bool show, string message)
        {
            if (show)
            {
                toolStripStatusLabelMouseSPL.Text = message;
            }
            toolStripStatusLabelMouseSPL.Visible = show;
        }

        public void RefreshSideView()
        {
            if (_projectProperties != null)
            {
                _projectProperties.RefreshAllFields();
            }
        }

        private void OnStatusStripMouseEnter(object sender, EventArgs e)
        {
            _statusStrip.Cursor = Cursors.Hand;
        }

        private void OnStatusStripMouseLeave(object sender, EventArgs e)
        {
            _statusStrip.Cursor = Cursors.Default;
        }

        private void OnEditMenuClosed(object sender, EventArgs e)
        {
            // re-enable undo/ redo, since it is unknown when the dropdown closes
            redoToolStripMenuItem.Enabled = true;
            undoToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Stores the current dock layout under the name entered in the dialog, but only when the
        /// layout store allows another entry; any nonzero result from AddLayout reports failure.
        /// </summary>
        private void OnStoreLayoutClicked(object sender, EventArgs e)
        {
            if (!_windowLayouts.HasContiguousOrdinals())
            {
                SaveWindowLayoutForm form = new SaveWindowLayoutForm() { Font = _product.DefaultFont };
                string currentLayout = dockPanel.SaveLayout();
                form.SetLayout("", "");
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (_windowLayouts.AddLayout(form.LayoutName, currentLayout) != 0)
                    {
                        s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                        dialog.Text = Strings.ErrorLayoutNotSaved;
                        dialog.Show();
                    }
                }
            }
        }

        private void OnExportPictureMenuOpening(object sender, EventArgs e)
        {
            exportFilterToolStripMenuItem.Visible = Settings2.ExpertMode;
            exportGlobalFilterToolStripMenuItem.Visible = Settings2.ExpertMode;

            foreach (ToolStripItem item in exportPictureToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    IImageSource source = item.Tag as IImageSource;
                    DockContent content = item.Tag as DockContent;
                    if (source != null
                        && source.HasData()
                        && content != null
                        && !content.IsHidden)
                    {
                        item.Enabled = true;
                    }
                    else
                    {
                        item.Enabled = false;
                    }
                }
            }
            UpdateSideViewExportItem();
        }

        /// <summary>
        /// Overrides the generic rule for the side view item: it is enabled whenever the secondary
        /// dependency holds a value.
        /// </summary>
        private void UpdateSideViewExportItem()
        {
            foreach (ToolStripItem item in exportPictureToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem && item.Tag == (object)_sideView)
                {
                    item.Enabled = _context.SecondaryDependencies.Value != null;
                }
            }
        }

        private void OnExportPictureClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                IImageSource source = item.Tag as IImageSource;
                // The side view's window is a filter host too, but its picture comes from its editor.
                if (item.Tag == (object)_sideView)
                {
                    _context.WorkbookMonitor.SaveToFile();
                }
                else if (source != null
                    && source.HasData())
                {
                    SaveImage(source.CaptureImage());
                }
            }
        }

        /// <summary>
        /// The watermark is drawn into the bitmap before the dialog opens, so it stays on the
        /// bitmap even if saving is cancelled. After saving, the file is opened with its associated
        /// program; if that fails, a message gives the saved path instead.
        /// </summary>
        private void SaveImage(Bitmap bitmap)
        {
            DrawWatermark(bitmap);

            saveImageFileDialog.Filter = Strings.ImageFilter;
            saveImageFileDialog.Title = Strings.WindowTitleSaveImageAs;
            if (saveImageFileDialog.ShowDialog(this) != DialogResult.OK) { return; }

            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
            // The extension is compared ignoring case, so ".PNG" is saved as PNG. An unknown one
            // falls through to the filter index; index 1 and other values leave Bmp.
            string extension = saveImageFileDialog.FileName.Substring(saveImageFileDialog.FileName.LastIndexOf('.')).ToLowerInvariant();

            switch (extension)
            {
                case ".bmp":
                    format = System.Drawing.Imaging.ImageFormat.Bmp;
                    break;
                case ".gif":
                    format = System.Drawing.Imaging.ImageFormat.Gif;
                    break;
                case ".jpg":
                    format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    break;
                case ".jpeg":
                    format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    break;
                case ".png":
                    format = System.Drawing.Imaging.ImageFormat.Png;
                    break;
                case ".tif":
                    format = System.Drawing.Imaging.ImageFormat.Tiff;
                    break;
                case ".tiff":
                    format = System.Drawing.Imaging.ImageFormat.Tiff;
                    break;
                default:
                    // unknown extension: use the format of the selected filter
                    switch (saveImageFileDialog.FilterIndex)
                    {
                        case 2:
                            format = System.Drawing.Imaging.ImageFormat.Gif;
                            break;
                        case 3:
                            format = System.Drawing.Imaging.ImageFormat.Jpeg;
                            break;
                        case 4:
                            format = System.Drawing.Imaging.ImageFormat.Png;
                            break;
                        case 5:
                            format = System.Drawing.Imaging.ImageFormat.Tiff;
                            break;
                    }
                    break;
            }

            bitmap.Save(saveImageFileDialog.FileName, format);

            try
            {
                System.Diagnostics.Process.Start(saveImageFileDialog.FileName);
            }
            catch
            {
                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.PictureSaved, saveImageFileDialog.FileName);
                dialog.Caption = ProductTitle;
                dialog.Show();
            }
        }

        private void OnExportXldClicked(object sender, EventArgs e)
        {
            _context.MetricsSink.ExportSystem(_scene);
        }

        /// <summary>
        /// Asks for report options, then for a file name built from the scene title and an optional
        /// time suffix, then writes the report and opens it.
        /// </summary>
        private void OnCreateReportClicked(object sender, EventArgs e)
        {
            ExportOptionsForm wizard = new ExportOptionsForm(_context.DependencyGraph.Value != null);
            wizard.Font = _product.DefaultFont;
            if (wizard.ShowDialog(this) != DialogResult.OK)
                return;

            s4rep.ReportWriter report = new s4rep.ReportWriter();

            s4gi.ISaveFileDialog saveDialog = _context.NamedRanges.CreateSaveFileDialog();

            saveDialog.SetTitle(Strings.WindowTitleSaveReportAs);

            DateTime now = DateTime.Now;
            string dateSuffix;

            if (wizard.exportSettings.AppendDate)
            {
                // The suffix is a space and local time as a four-digit year, then two-digit month
                // and day joined by hyphens, then a space and two-digit hour and minute joined by
                // a hyphen.
                dateSuffix = string.Format(" {0}-{1}-{2} {3}-{4}", now.Year.ToString("0000"), now.Month.ToString("00"), now.Day.ToString("00"), now.Hour.ToString("00"), now.Minute.ToString("00"));
            }
            else
            {
                dateSuffix = "";
            }
            string fileTitle = _scene.Title + dateSuffix;
            saveDialog.SetFileName(fileTitle);

            // Html and Docx are not offered as file types; PDF is the format whenever the chosen
            // extension is none of rtf, html or docx.
            List<s4gi.FileType> formats = new List<s4gi.FileType>();
            foreach (s4rep.ReportFormatInfo format in report.Formats)
            {
                if (format.Format != s4rep.ReportFormat.Html && format.Format != s4rep.ReportFormat.Docx)
                {
                    formats.Add(new s4gi.FileType(format.Extension, format.Description));
                }
            }
            saveDialog.SetFileTypes(formats);

            if (saveDialog.Validate())
            {
                string fileName = saveDialog.SelectedFileName;
                s4rep.ReportFormatInfo reportFormat = new s4rep.ReportFormatInfo(s4rep.ReportFormat.Pdf);
                if (System.IO.Path.GetExtension(fileName).ToLowerInvariant() == ".rtf")
                {
                    reportFormat = new s4rep.ReportFormatInfo(s4rep.ReportFormat.Rtf);
                }
                if (System.IO.Path.GetExtension(fileName).ToLowerInvariant() == ".html")
                {
                    reportFormat = new s4rep.ReportFormatInfo(s4rep.ReportFormat.Html);
                }
                if (System.IO.Path.GetExtension(fileName).ToLowerInvariant() == ".docx")
                {
                    reportFormat = new s4rep.ReportFormatInfo(s4rep.ReportFormat.Docx);
                }

                List<string> excludedSections = new List<string>();
                if (!wizard.exportSettings.IncludeReceivers)
                {
                    excludedSections.Add("Receiver");
                }
                // The zone section is dropped only when both zone options are off.
                if (!wizard.exportSettings.IncludeAudienceZones && !wizard.exportSettings.IncludeAudienceZoneData)
                {
                    excludedSections.Add("AudienceZones");
                }
                if (!wizard.exportSettings.IncludeSideView)
                {
                    excludedSections.Add("SideView");
                }

                s4rep.ReportLayout layout = s4rep.ReportLayout.CreateDefault();
                layout.Style.ShowGrid = false;
                layout.Margin = 0;
                layout.Style.GetCellFormat(S4.Report.ReportModel.CellType.Header).Style = s4rep.CellStyle.Bold;
                layout.Style.GetTextFormat(S4.Report.ReportModel.TextType.Normal).FontSize = 9;
                layout.Style.GetTextFormat(S4.Report.ReportModel.TextType.Caption).FontSize = 9;
                layout.Style.GetTextFormat(S4.Report.ReportModel.TextType.Heading).FontSize = 9;
                layout.Style.CellSpacing = 0;

                string date = DateTime.Now.ToString("d", Thread.CurrentThread.CurrentUICulture);
                // The project name is the last backslash-separated part of the path, or
                // ProductIcon for a project without a file; the author part is empty when no
                // author is set.
                string project = string.IsNullOrEmpty(_scene.FilePath) ? _product.ProductIcon : _scene.FilePath.Split('\\').Last();
                string author = string.IsNullOrEmpty(_scene.Author) ? "" : string.Format("- {0} ", _scene.Author);
                layout.Style.Header.Left = new s4rep.ReportHeaderText(string.Format("{0} {1}- {2}", date, author, project));
                layout.Style.Header.Right = new s4rep.ReportHeaderText(s4rep.HeaderField.PageNumber);
                layout.Style.Footer.Center = new s4rep.ReportHeaderText(string.Format("{0} - Version {1}", _product.ShortProductName, _product.ShortProductVersion));

                report.Create(fileName, reportFormat, excludedSections, new ProjectReport(_scene, _distributionView, _topView, _frequencyResponse, _context), layout, new s4rep.TitlePage(new Bitmap(1, 1), 1f, "title", new List<string>()));

                try
                {
                    System.Diagnostics.Process.Start(fileName);
                }
                catch
                {
                    s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                    dialog.Text = string.Format(Strings.ExportPrintVersionSaved, fileName);
                    dialog.Caption = ProductTitle;
                    dialog.Show();
                }
            }
        }

        /// <summary>
        /// Opens the coordinate dialog at the current origin offset.
        /// </summary>
        private void OnMoveOriginClicked(object sender, EventArgs e)
        {
            ShowCoordinateReadout(Persistence2.OffsetTracker.OffsetX, Persistence2.OffsetTracker.OffsetY);
        }

        private void OnShowPropertiesClicked(object sender, EventArgs e)
        {
            ShowObjectProperties();
        }

        private void OnHelpIndexClicked(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void OnWebsiteClicked(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(_product.LicenseText);
            }
            catch
            {
                s4gi.MessageBoxDialogBase dialog = CreateMessageDialog();
                dialog.Text = string.Format(Strings.ErrorWebsiteNotAvailable, _product.LicenseText);
                dialog.Caption = ProductTitle;
                dialog.Icon = s4gi.MessageIconKind.Warning;
                dialog.Show();
            }
        }

        /// <summary>
        /// Runs after the form is first displayed. It opens a project named on the command line,
        /// ends the IsRunning state set in CreateDispatcher, fades the splash and lets the product
        /// run its startup step.
        /// </summary>
        private void OnFormShown(object sender, EventArgs e)
        {
            OpenFileFromCommandLine();
            _dispatcher.IsRunning = false;
            CloseSplashScreen();
            _product.OnStartup();
        }

        /// <summary>
        /// Items after the preset separator are rebuilt on each opening: old ones are detached and
        /// removed, then one item is added per KeyValues entry of the selected source's SystemView,
        /// with the key as Tag and the value as text. The separator shows only when there is at
        /// least one entry.
        /// </summary>
        private void OnArrayPresetsMenuOpening(object sender, EventArgs e)
        {
            int separatorIndex = arrayPresetsToolStripMenuItem.DropDownItems.IndexOf(toolStripMenuItemSeparatorGLLPresets);
            while (arrayPresetsToolStripMenuItem.DropDownItems.Count > separatorIndex + 1)
            {
                arrayPresetsToolStripMenuItem.DropDownItems[separatorIndex + 1].Click -= OnArrayPresetItemClicked;
                arrayPresetsToolStripMenuItem.DropDownItems.RemoveAt(separatorIndex + 1);
            }
            toolStripMenuItemSeparatorGLLPresets.Visible = false;

            if (_scene.SelectedSoundSource == null)
            {
                return;
            }

            SystemView system = _scene.SelectedSoundSource.Owner as SystemView;
            if (system != null)
            {
                toolStripMenuItemSeparatorGLLPresets.Visible = system.KeyValues.Count > 0;

                foreach (KeyValuePair<string, string> preset in system.KeyValues)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Click += OnArrayPresetItemClicked;
                    item.Tag = preset.Key;
                    item.Text = preset.Value;
                    arrayPresetsToolStripMenuItem.DropDownItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Passes the clicked item's key to Rename on the selected source when that source is
        /// editable.
        /// </summary>
        private void OnArrayPresetItemClicked(object sender, EventArgs e)
        {
            if (_scene.SelectedSoundSource != null)
            {
                IEditableSoundSource source = _scene.SelectedSoundSource as IEditableSoundSource;
                if (source != null)
                {
                    source.Rename(((ToolStripMenuItem)sender).Tag.ToString());
                }
            }
        }

        private void OnAboutSystemClicked(object sender, EventArgs e)
        {
            if (_panelLogo.CurrentSystem != null)
            {
                FormAboutSystem form = new FormAboutSystem(_product);
                form.SetSystem(_panelLogo.CurrentSystem);
                form.ShowDialog(this);
            }
            else
            {
                AboutForm form = new AboutForm();
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// The about-system item and its separator are removed while no system is current, and
        /// otherwise inserted just before the general About item, with the caption built from the
        /// system's name.
        /// </summary>
        private void OnHelpMenuOpening(object sender, EventArgs e)
        {
            if (_panelLogo.CurrentSystem == null)
            {
                helpToolStripMenuItem.DropDownItems.Remove(aboutSYSTEMNAMEToolStripMenuItem);
                helpToolStripMenuItem.DropDownItems.Remove(aboutSystemSeparator);
            }
            else
            {
                aboutSYSTEMNAMEToolStripMenuItem.Text = string.Format(Strings.TextFormAboutSystemTitle,
                                          _panelLogo.CurrentSystem.DisplayName,
                                          _panelLogo.CurrentSystem.Caption);

                if (!helpToolStripMenuItem.DropDownItems.Contains(aboutSYSTEMNAMEToolStripMenuItem))
                {
                    int index = helpToolStripMenuItem.DropDownItems.IndexOf(aboutTELVETIXFocus2ToolStripMenuItem);
                    helpToolStripMenuItem.DropDownItems.Insert(index, aboutSYSTEMNAMEToolStripMenuItem);
                    helpToolStripMenuItem.DropDownItems.Insert(index + 1, aboutSystemSeparator);
                }
            }
        }

        private void OnColorLegendPriorityClicked(object sender, EventArgs e)
        {
            Settings2.ColorLegendTopviewIsPrimary = !Settings2.ColorLegendTopviewIsPrimary;
        }

        private void OnProjectPropertiesClicked(object sender, EventArgs e)
        {
            _projectProperties.Show();
        }

        private void OnDefaultThemeClicked(object sender, EventArgs e)
        {
            Settings2.DarkThemeEnabled = false;
            defaultThemeToolStripMenuItem.Checked = true;
            darkThemeToolStripMenuItem.Checked = false;
            SkinSoft.VisualStyler.VisualStyler.RemoveApplicationSkin();
            // The theme to activate is picked by index into GetThemeNames, using
            // _product.UpdateMode here and index 1 for the dark theme.
            ThemeManager.CurrentTheme.ActivateTheme(ThemeManager.CurrentTheme.GetThemeNames().ToArray()[_product.UpdateMode]);
        }

        private void OnDarkThemeClicked(object sender, EventArgs e)
        {
            Settings2.DarkThemeEnabled = true;
            defaultThemeToolStripMenuItem.Checked = false;
            darkThemeToolStripMenuItem.Checked = true;
            SkinSoft.VisualStyler.VisualStyler.RestoreApplicationSkin();
            ThemeManager.CurrentTheme.ActivateTheme(ThemeManager.CurrentTheme.GetThemeNames().ToArray()[1]);
        }

        private void OnThemeChanged()
        {
            Invalidate();
        }

        private void OnSignUpForNewsClicked(object sender, EventArgs e)
        {
            _product.OpenWebsite();
        }

        /// <summary>
        /// Clears the static callbacks and options source, so this form's instance methods are no
        /// longer reachable through them; _product and the splash are left as they are.
        /// </summary>
        public static void ResetStaticState()
        {
            UpdateCallback = null;
            _refreshCallback = null;
            _optionsSource = null;
        }

        private void OnMoveActiveSourcesClicked(object sender, EventArgs e)
        {
            _context.BlankCells.Create().Show();
        }

        private void OnManageSystemDefinitionsClicked(object sender, EventArgs e)
        {
            using (ITokenHandle dialog = _context.HiddenRows.CreateController())
            {
                dialog.Show();
            }
        }

        private void OnStartFilterOptimizerClicked(object sender, EventArgs e)
        {
            _context.ObjectRegistry.CreatePresenter().Finish();
        }

        private void OnShowProjectStatusClicked(object sender, EventArgs e)
        {
            _context.MetadataPart.Create(_scene).ShowDialog();
        }

        public LogoPanel GetLogoPanel()
        {
            return _panelLogo;
        }

        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: a docking panel with an explicit system-colour skin inside a tool
        /// strip container, a four-label status strip, and File, Edit, View and Help menus whose
        /// items are wired to the handlers above. Several File and Edit items start hidden. Load,
        /// Shown, FormClosing and FormClosed are wired here too.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));

            var dockPanelSkin = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            var autoHideStripSkin = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            var dockPanelGradient = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            var tabGradient = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var dockPaneStripSkin = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            var dockPaneStripGradient = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            var tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            var tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var dockPaneStripToolWindowGradient = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            var tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            var tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            var tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            dockPanel = new SavedLayoutDockPanel();
            _statusStrip = new System.Windows.Forms.StatusStrip();
            toolStripStatusLabelMouseSPL = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabelLeft = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabelInputVoltage = new System.Windows.Forms.ToolStripStatusLabel();
            _toolStripStatusLabelMessagesToolbarViewSeparator = new System.Windows.Forms.ToolStripStatusLabel();
            menuStripMainMenu = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            newProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            ProjectPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            exportPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportTopViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportSideViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportRiggingViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            exportLevelViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportFrequencyResponseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportTimeOfArrivalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportDistributionGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportGlobalFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            createReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportXldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            toolStripMenuItemManageSystemDefinitions = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            changeSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importSystemDefinitionFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            addLinearrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            moveActiveSourcesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            transmitFIRToLakeControllerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            transmitVirtualEQFIRToArminiaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            snapSoundSourceToUpperHeightLimit = new System.Windows.Forms.ToolStripMenuItem();
            snapSoundSourceToLowerHeightLimit = new System.Windows.Forms.ToolStripMenuItem();
            arrayPresetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            autoSplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            jArrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            linedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            curvedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItemSeparatorGLLPresets = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            moveOriginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            propertieshiddenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            colorLegendPriorityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            scaleToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            selectNextObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            selectPreviousObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            viewProjectPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewAudienceZonePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            secondaryPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewRiggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewLevelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewFrequencyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewTimeOfArrivalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewDistributionGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewGlobalFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparatorBelowFloatShowHide = new System.Windows.Forms.ToolStripSeparator();
            toolStripMenuItemLayoutSeparatorEnd = new System.Windows.Forms.ToolStripSeparator();
            removeWindowLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            replaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            storeLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            resetLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            windowLayoutsInEineTextdateiSpeichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItemSelectColorTheme = new System.Windows.Forms.ToolStripMenuItem();
            defaultThemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            darkThemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            telvetixFocusWebsiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            signUpForNewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            aboutSYSTEMNAMEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            aboutSystemSeparator = new System.Windows.Forms.ToolStripSeparator();
            aboutTELVETIXFocus2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            windowLayoutsInTextdateiSpeichernFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveImageFileDialog = new System.Windows.Forms.SaveFileDialog();
            toolTip = new System.Windows.Forms.ToolTip(components);
            toolStripMenuItemStartLinearryFilterOptimizer = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItemShowProjectStatus = new System.Windows.Forms.ToolStripMenuItem();
            _panelLogo = new LogoPanel();
            toolStripContainer1.ContentPanel.SuspendLayout();
            toolStripContainer1.SuspendLayout();
            _statusStrip.SuspendLayout();
            menuStripMainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1.ContentPanel
            // 
            toolStripContainer1.ContentPanel.Controls.Add(dockPanel);
            resources.ApplyResources(toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(toolStripContainer1, "toolStripContainer1");
            toolStripContainer1.Name = "toolStripContainer1";
            // 
            // dockPanel
            // 
            dockPanel.ActiveAutoHideContent = null;
            resources.ApplyResources(dockPanel, "dockPanel");
            dockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            dockPanel.DockLeftPortion = 290D;
            dockPanel.DockRightPortion = 200D;
            dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            dockPanel.Name = "dockPanel";
            dockPanelGradient.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin.DockStripGradient = dockPanelGradient;
            tabGradient.EndColor = System.Drawing.SystemColors.Control;
            tabGradient.StartColor = System.Drawing.SystemColors.Control;
            tabGradient.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin.TabGradient = tabGradient;
            dockPanelSkin.AutoHideStripSkin = autoHideStripSkin;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin.DocumentGradient = dockPaneStripGradient;
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin.ToolWindowGradient = dockPaneStripToolWindowGradient;
            dockPanelSkin.DockPaneStripSkin = dockPaneStripSkin;
            dockPanel.Theme = new SkinTheme(dockPanelSkin, new PaneStripFactory());
            // 
            // _statusStrip
            // 
            resources.ApplyResources(_statusStrip, "_statusStrip");
            _statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripStatusLabelMouseSPL,
            toolStripStatusLabelLeft,
            toolStripStatusLabelInputVoltage,
            _toolStripStatusLabelMessagesToolbarViewSeparator});
            _statusStrip.Name = "_statusStrip";
            // 
            // toolStripStatusLabelMouseSPL
            // 
            toolStripStatusLabelMouseSPL.Name = "toolStripStatusLabelMouseSPL";
            resources.ApplyResources(toolStripStatusLabelMouseSPL, "toolStripStatusLabelMouseSPL");
            // 
            // toolStripStatusLabelLeft
            // 
            toolStripStatusLabelLeft.Name = "toolStripStatusLabelLeft";
            resources.ApplyResources(toolStripStatusLabelLeft, "toolStripStatusLabelLeft");
            toolStripStatusLabelLeft.Spring = true;
            // 
            // toolStripStatusLabelInputVoltage
            // 
            toolStripStatusLabelInputVoltage.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(toolStripStatusLabelInputVoltage, "toolStripStatusLabelInputVoltage");
            toolStripStatusLabelInputVoltage.Name = "toolStripStatusLabelInputVoltage";
            // 
            // _toolStripStatusLabelMessagesToolbarViewSeparator
            // 
            resources.ApplyResources(_toolStripStatusLabelMessagesToolbarViewSeparator, "_toolStripStatusLabelMessagesToolbarViewSeparator");
            _toolStripStatusLabelMessagesToolbarViewSeparator.Name = "_toolStripStatusLabelMessagesToolbarViewSeparator";
            _toolStripStatusLabelMessagesToolbarViewSeparator.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            _toolStripStatusLabelMessagesToolbarViewSeparator.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            _toolStripStatusLabelMessagesToolbarViewSeparator.Width = 7;
            // 
            // menuStripMainMenu
            // 
            menuStripMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileToolStripMenuItem,
            editToolStripMenuItem,
            viewToolStripMenuItem,
            helpToolStripMenuItem});
            resources.ApplyResources(menuStripMainMenu, "menuStripMainMenu");
            menuStripMainMenu.Name = "menuStripMainMenu";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            newProjectToolStripMenuItem,
            openToolStripMenuItem,
            toolStripMenuItem2,
            saveToolStripMenuItem,
            saveasToolStripMenuItem,
            toolStripMenuItem1,
            ProjectPropertiesMenuItem,
            toolStripSeparator6,
            exportPictureToolStripMenuItem,
            createReportMenuItem,
            toolStripSeparator1,
            importSystemDefinitionFileToolStripMenuItem,
            toolStripMenuItemManageSystemDefinitions,
            toolStripSeparator8,
            exportXldMenuItem,
            transmitFIRToLakeControllerToolStripMenuItem,
            toolStripSeparator7,
            optionsToolStripMenuItem,
            toolStripMenuItem3,
            recentFilesToolStripMenuItem,
            toolStripMenuItem10,
            exitToolStripMenuItem,
            toolStripMenuItemStartLinearryFilterOptimizer,
            toolStripMenuItemShowProjectStatus});
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newProjectToolStripMenuItem
            // 
            newProjectToolStripMenuItem.Name = "newProjectToolStripMenuItem";
            resources.ApplyResources(newProjectToolStripMenuItem, "newProjectToolStripMenuItem");
            newProjectToolStripMenuItem.Click += OnNewProjectClicked;
            // 
            // openToolStripMenuItem
            // 
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(openToolStripMenuItem, "openToolStripMenuItem");
            openToolStripMenuItem.Click += OnOpenProjectClicked;
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(saveToolStripMenuItem, "saveToolStripMenuItem");
            saveToolStripMenuItem.Click += OnSaveClicked;
            // 
            // saveasToolStripMenuItem
            // 
            saveasToolStripMenuItem.Name = "saveasToolStripMenuItem";
            resources.ApplyResources(saveasToolStripMenuItem, "saveasToolStripMenuItem");
            saveasToolStripMenuItem.Click += OnSaveAsClicked;
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // ProjectPropertiesMenuItem
            // 
            ProjectPropertiesMenuItem.Name = "ProjectPropertiesMenuItem";
            resources.ApplyResources(ProjectPropertiesMenuItem, "ProjectPropertiesMenuItem");
            ProjectPropertiesMenuItem.Click += OnProjectPropertiesClicked;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(toolStripSeparator6, "toolStripSeparator6");
            // 
            // exportPictureToolStripMenuItem
            // 
            exportPictureToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            exportTopViewToolStripMenuItem,
            exportSideViewToolStripMenuItem,
            exportRiggingViewToolStripMenuItem,
            toolStripSeparator2,
            exportLevelViewToolStripMenuItem,
            exportFrequencyResponseToolStripMenuItem,
            exportTimeOfArrivalToolStripMenuItem,
            exportDistributionGraphToolStripMenuItem,
            exportFilterToolStripMenuItem,
            exportGlobalFilterToolStripMenuItem});
            exportPictureToolStripMenuItem.Name = "exportPictureToolStripMenuItem";
            resources.ApplyResources(exportPictureToolStripMenuItem, "exportPictureToolStripMenuItem");
            exportPictureToolStripMenuItem.DropDownOpening += OnExportPictureMenuOpening;
            // 
            // exportTopViewToolStripMenuItem
            // 
            exportTopViewToolStripMenuItem.Name = "exportTopViewToolStripMenuItem";
            resources.ApplyResources(exportTopViewToolStripMenuItem, "exportTopViewToolStripMenuItem");
            exportTopViewToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportSideViewToolStripMenuItem
            // 
            exportSideViewToolStripMenuItem.Name = "exportSideViewToolStripMenuItem";
            resources.ApplyResources(exportSideViewToolStripMenuItem, "exportSideViewToolStripMenuItem");
            exportSideViewToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportRiggingViewToolStripMenuItem
            // 
            exportRiggingViewToolStripMenuItem.Name = "exportRiggingViewToolStripMenuItem";
            resources.ApplyResources(exportRiggingViewToolStripMenuItem, "exportRiggingViewToolStripMenuItem");
            exportRiggingViewToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            // 
            // exportLevelViewToolStripMenuItem
            // 
            exportLevelViewToolStripMenuItem.Name = "exportLevelViewToolStripMenuItem";
            resources.ApplyResources(exportLevelViewToolStripMenuItem, "exportLevelViewToolStripMenuItem");
            exportLevelViewToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportFrequencyResponseToolStripMenuItem
            // 
            exportFrequencyResponseToolStripMenuItem.Name = "exportFrequencyResponseToolStripMenuItem";
            resources.ApplyResources(exportFrequencyResponseToolStripMenuItem, "exportFrequencyResponseToolStripMenuItem");
            exportFrequencyResponseToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportTimeOfArrivalToolStripMenuItem
            // 
            exportTimeOfArrivalToolStripMenuItem.Name = "exportTimeOfArrivalToolStripMenuItem";
            resources.ApplyResources(exportTimeOfArrivalToolStripMenuItem, "exportTimeOfArrivalToolStripMenuItem");
            exportTimeOfArrivalToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportDistributionGraphToolStripMenuItem
            // 
            exportDistributionGraphToolStripMenuItem.Name = "exportDistributionGraphToolStripMenuItem";
            resources.ApplyResources(exportDistributionGraphToolStripMenuItem, "exportDistributionGraphToolStripMenuItem");
            exportDistributionGraphToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportFilterToolStripMenuItem
            // 
            exportFilterToolStripMenuItem.Name = "exportFilterToolStripMenuItem";
            resources.ApplyResources(exportFilterToolStripMenuItem, "exportFilterToolStripMenuItem");
            exportFilterToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // exportGlobalFilterToolStripMenuItem
            // 
            exportGlobalFilterToolStripMenuItem.Name = "exportGlobalFilterToolStripMenuItem";
            resources.ApplyResources(exportGlobalFilterToolStripMenuItem, "exportGlobalFilterToolStripMenuItem");
            exportGlobalFilterToolStripMenuItem.Click += OnExportPictureClicked;
            // 
            // createReportMenuItem
            // 
            createReportMenuItem.Name = "createReportMenuItem";
            resources.ApplyResources(createReportMenuItem, "createReportMenuItem");
            createReportMenuItem.Click += OnCreateReportClicked;
            // 
            // exportXldMenuItem
            // 
            exportXldMenuItem.Name = "exportXldMenuItem";
            resources.ApplyResources(exportXldMenuItem, "exportXldMenuItem");
            exportXldMenuItem.Click += OnExportXldClicked;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemManageSystemDefinitions
            // 
            toolStripMenuItemManageSystemDefinitions.Name = "toolStripMenuItemManageSystemDefinitions";
            resources.ApplyResources(toolStripMenuItemManageSystemDefinitions, "toolStripMenuItemManageSystemDefinitions");
            toolStripMenuItemManageSystemDefinitions.Click += OnManageSystemDefinitionsClicked;
            // 
            // optionsToolStripMenuItem
            // 
            optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(optionsToolStripMenuItem, "optionsToolStripMenuItem");
            optionsToolStripMenuItem.Click += OnOptionsClicked;
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // recentFilesToolStripMenuItem
            // 
            resources.ApplyResources(recentFilesToolStripMenuItem, "recentFilesToolStripMenuItem");
            recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            // 
            // toolStripMenuItem10
            // 
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            resources.ApplyResources(toolStripMenuItem10, "toolStripMenuItem10");
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(exitToolStripMenuItem, "exitToolStripMenuItem");
            exitToolStripMenuItem.Click += OnExitClicked;
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            changeSystemToolStripMenuItem,
            toolStripMenuItem5,
            addLinearrayToolStripMenuItem,
            moveActiveSourcesToolStripMenuItem,
            transmitVirtualEQFIRToArminiaToolStripMenuItem,
            snapSoundSourceToUpperHeightLimit,
            snapSoundSourceToLowerHeightLimit,
            arrayPresetsToolStripMenuItem,
            toolStripSeparator3,
            moveOriginToolStripMenuItem,
            toolStripMenuItem8,
            undoToolStripMenuItem,
            redoToolStripMenuItem,
            propertieshiddenToolStripMenuItem,
            colorLegendPriorityToolStripMenuItem});
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(editToolStripMenuItem, "editToolStripMenuItem");
            editToolStripMenuItem.DropDownClosed += OnEditMenuClosed;
            editToolStripMenuItem.DropDownOpening += OnEditMenuOpening;
            // 
            // changeSystemToolStripMenuItem
            // 
            changeSystemToolStripMenuItem.Name = "changeSystemToolStripMenuItem";
            resources.ApplyResources(changeSystemToolStripMenuItem, "changeSystemToolStripMenuItem");
            changeSystemToolStripMenuItem.Click += OnChangeSystemClicked;
            // 
            // importSystemDefinitionFileToolStripMenuItem
            // 
            importSystemDefinitionFileToolStripMenuItem.Name = "importSystemDefinitionFileToolStripMenuItem";
            resources.ApplyResources(importSystemDefinitionFileToolStripMenuItem, "importSystemDefinitionFileToolStripMenuItem");
            importSystemDefinitionFileToolStripMenuItem.Click += OnImportSystemDefinitionClicked;
            // 
            // toolStripMenuItem5
            // 
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // addLinearrayToolStripMenuItem
            // 
            addLinearrayToolStripMenuItem.Name = "addLinearrayToolStripMenuItem";
            resources.ApplyResources(addLinearrayToolStripMenuItem, "addLinearrayToolStripMenuItem");
            addLinearrayToolStripMenuItem.Click += OnAddLinearrayClicked;
            // 
            // moveActiveSourcesToolStripMenuItem
            // 
            moveActiveSourcesToolStripMenuItem.Name = "moveActiveSourcesToolStripMenuItem";
            resources.ApplyResources(moveActiveSourcesToolStripMenuItem, "moveActiveSourcesToolStripMenuItem");
            moveActiveSourcesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            moveActiveSourcesToolStripMenuItem.Click += OnMoveActiveSourcesClicked;
            moveActiveSourcesToolStripMenuItem.Enabled = false;
            // 
            // transmitFIRToLakeControllerToolStripMenuItem
            // 
            transmitFIRToLakeControllerToolStripMenuItem.Name = "transmitFIRToLakeControllerToolStripMenuItem";
            resources.ApplyResources(transmitFIRToLakeControllerToolStripMenuItem, "transmitFIRToLakeControllerToolStripMenuItem");
            transmitFIRToLakeControllerToolStripMenuItem.Visible = true;
            transmitFIRToLakeControllerToolStripMenuItem.Click += OnTransmitFirClicked;
            // 
            // transmitVirtualEQFIRToArminiaToolStripMenuItem
            // 
            transmitVirtualEQFIRToArminiaToolStripMenuItem.Name = "transmitVirtualEQFIRToArminiaToolStripMenuItem";
            resources.ApplyResources(transmitVirtualEQFIRToArminiaToolStripMenuItem, "transmitVirtualEQFIRToArminiaToolStripMenuItem");
            transmitVirtualEQFIRToArminiaToolStripMenuItem.Text = "Transmit VirtualEQ FIRs to Armonia";
            transmitVirtualEQFIRToArminiaToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Shift)
            | System.Windows.Forms.Keys.A)));
            transmitVirtualEQFIRToArminiaToolStripMenuItem.Visible = false;
            transmitVirtualEQFIRToArminiaToolStripMenuItem.Click += OnTransmitVirtualEqClicked;
            // 
            // snapSoundSourceToUpperHeightLimit
            // 
            snapSoundSourceToUpperHeightLimit.Name = "snapSoundSourceToUpperHeightLimit";
            resources.ApplyResources(snapSoundSourceToUpperHeightLimit, "snapSoundSourceToUpperHeightLimit");
            snapSoundSourceToUpperHeightLimit.Text = "Snap Sound Source To Upper Height Limit";
            snapSoundSourceToUpperHeightLimit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
            snapSoundSourceToUpperHeightLimit.Visible = false;
            snapSoundSourceToUpperHeightLimit.Click += OnSnapToUpperLimitClicked;
            // 
            // snapSoundSourceToLowerHeightLimit
            // 
            snapSoundSourceToLowerHeightLimit.Name = "snapSoundSourceToLowerHeightLimit";
            resources.ApplyResources(snapSoundSourceToLowerHeightLimit, "snapSoundSourceToLowerHeightLimit");
            snapSoundSourceToLowerHeightLimit.Text = "Snap Sound Source To Lower Height Limit";
            snapSoundSourceToLowerHeightLimit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            snapSoundSourceToLowerHeightLimit.Visible = false;
            snapSoundSourceToLowerHeightLimit.Click += OnSnapToLowerLimitClicked;
            // 
            // arrayPresetsToolStripMenuItem
            // 
            arrayPresetsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            autoSplayToolStripMenuItem,
            toolStripMenuItem9,
            jArrayToolStripMenuItem,
            linedToolStripMenuItem,
            curvedToolStripMenuItem,
            toolStripMenuItemSeparatorGLLPresets});
            arrayPresetsToolStripMenuItem.Name = "arrayPresetsToolStripMenuItem";
            resources.ApplyResources(arrayPresetsToolStripMenuItem, "arrayPresetsToolStripMenuItem");
            arrayPresetsToolStripMenuItem.DropDownOpening += OnArrayPresetsMenuOpening;
            // 
            // autoSplayToolStripMenuItem
            // 
            autoSplayToolStripMenuItem.Name = "autoSplayToolStripMenuItem";
            resources.ApplyResources(autoSplayToolStripMenuItem, "autoSplayToolStripMenuItem");
            autoSplayToolStripMenuItem.Click += OnAutoSplayClicked;
            // 
            // toolStripMenuItem9
            // 
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            resources.ApplyResources(toolStripMenuItem9, "toolStripMenuItem9");
            // 
            // jArrayToolStripMenuItem
            // 
            jArrayToolStripMenuItem.Name = "jArrayToolStripMenuItem";
            resources.ApplyResources(jArrayToolStripMenuItem, "jArrayToolStripMenuItem");
            jArrayToolStripMenuItem.Click += OnArrayPresetClicked;
            // 
            // linedToolStripMenuItem
            // 
            linedToolStripMenuItem.Name = "linedToolStripMenuItem";
            resources.ApplyResources(linedToolStripMenuItem, "linedToolStripMenuItem");
            linedToolStripMenuItem.Click += OnArrayPresetClicked;
            // 
            // curvedToolStripMenuItem
            // 
            curvedToolStripMenuItem.Name = "curvedToolStripMenuItem";
            resources.ApplyResources(curvedToolStripMenuItem, "curvedToolStripMenuItem");
            curvedToolStripMenuItem.Click += OnArrayPresetClicked;
            // 
            // toolStripMenuItemSeparatorGLLPresets
            // 
            toolStripMenuItemSeparatorGLLPresets.Name = "toolStripMenuItemSeparatorGLLPresets";
            resources.ApplyResources(toolStripMenuItemSeparatorGLLPresets, "toolStripMenuItemSeparatorGLLPresets");
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
            // 
            // moveOriginToolStripMenuItem
            // 
            moveOriginToolStripMenuItem.Name = "moveOriginToolStripMenuItem";
            resources.ApplyResources(moveOriginToolStripMenuItem, "moveOriginToolStripMenuItem");
            moveOriginToolStripMenuItem.Click += OnMoveOriginClicked;
            // 
            // toolStripMenuItem8
            // 
            toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(toolStripMenuItem8, "toolStripMenuItem8");
            // 
            // undoToolStripMenuItem
            // 
            undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(undoToolStripMenuItem, "undoToolStripMenuItem");
            undoToolStripMenuItem.Click += OnUndoClicked;
            // 
            // redoToolStripMenuItem
            // 
            redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            resources.ApplyResources(redoToolStripMenuItem, "redoToolStripMenuItem");
            redoToolStripMenuItem.Click += OnRedoClicked;
            // 
            // propertieshiddenToolStripMenuItem
            // 
            propertieshiddenToolStripMenuItem.Name = "propertieshiddenToolStripMenuItem";
            resources.ApplyResources(propertieshiddenToolStripMenuItem, "propertieshiddenToolStripMenuItem");
            propertieshiddenToolStripMenuItem.Click += OnShowPropertiesClicked;
            // 
            // colorLegendPriorityToolStripMenuItem
            // 
            colorLegendPriorityToolStripMenuItem.Name = "colorLegendPriorityToolStripMenuItem";
            resources.ApplyResources(colorLegendPriorityToolStripMenuItem, "colorLegendPriorityToolStripMenuItem");
            colorLegendPriorityToolStripMenuItem.Click += OnColorLegendPriorityClicked;
            // 
            // viewToolStripMenuItem
            // 
            viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            scaleToFitToolStripMenuItem,
            selectNextObjectToolStripMenuItem,
            selectPreviousObjectToolStripMenuItem,
            toolStripMenuItem7,
            viewProjectPropertiesToolStripMenuItem,
            viewAudienceZonePropertiesToolStripMenuItem,
            secondaryPropertiesToolStripMenuItem,
            viewRiggingToolStripMenuItem,
            viewLevelToolStripMenuItem,
            viewFrequencyToolStripMenuItem,
            viewTimeOfArrivalMenuItem,
            viewDistributionGraphToolStripMenuItem,
            viewFilterMenuItem,
            viewGlobalFilterMenuItem,
            toolStripSeparatorBelowFloatShowHide,
            toolStripMenuItemLayoutSeparatorEnd,
            removeWindowLayoutToolStripMenuItem,
            replaceToolStripMenuItem,
            storeLayoutToolStripMenuItem,
            toolStripMenuItem11,
            resetLayoutToolStripMenuItem,
            windowLayoutsInEineTextdateiSpeichernToolStripMenuItem,
            toolStripMenuItemSelectColorTheme});
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(viewToolStripMenuItem, "viewToolStripMenuItem");
            viewToolStripMenuItem.DropDownOpening += OnViewMenuOpening;
            // 
            // scaleToFitToolStripMenuItem
            // 
            scaleToFitToolStripMenuItem.Name = "scaleToFitToolStripMenuItem";
            resources.ApplyResources(scaleToFitToolStripMenuItem, "scaleToFitToolStripMenuItem");
            scaleToFitToolStripMenuItem.Click += OnScaleToFitClicked;
            // 
            // selectNextObjectToolStripMenuItem
            // 
            selectNextObjectToolStripMenuItem.Name = "selectNextObjectToolStripMenuItem";
            resources.ApplyResources(selectNextObjectToolStripMenuItem, "selectNextObjectToolStripMenuItem");
            selectNextObjectToolStripMenuItem.Click += OnSelectObjectClicked;
            // 
            // selectPreviousObjectToolStripMenuItem
            // 
            selectPreviousObjectToolStripMenuItem.Name = "selectPreviousObjectToolStripMenuItem";
            resources.ApplyResources(selectPreviousObjectToolStripMenuItem, "selectPreviousObjectToolStripMenuItem");
            selectPreviousObjectToolStripMenuItem.Click += OnSelectObjectClicked;
            // 
            // toolStripMenuItem7
            // 
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // viewProjectPropertiesToolStripMenuItem
            // 
            viewProjectPropertiesToolStripMenuItem.Name = "viewProjectPropertiesToolStripMenuItem";
            resources.ApplyResources(viewProjectPropertiesToolStripMenuItem, "viewProjectPropertiesToolStripMenuItem");
            viewProjectPropertiesToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewAudienceZonePropertiesToolStripMenuItem
            // 
            viewAudienceZonePropertiesToolStripMenuItem.Name = "viewAudienceZonePropertiesToolStripMenuItem";
            resources.ApplyResources(viewAudienceZonePropertiesToolStripMenuItem, "viewAudienceZonePropertiesToolStripMenuItem");
            viewAudienceZonePropertiesToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // secondaryPropertiesToolStripMenuItem
            // 
            secondaryPropertiesToolStripMenuItem.Name = "secondaryPropertiesToolStripMenuItem";
            resources.ApplyResources(secondaryPropertiesToolStripMenuItem, "secondaryPropertiesToolStripMenuItem");
            secondaryPropertiesToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewRiggingToolStripMenuItem
            // 
            viewRiggingToolStripMenuItem.Name = "viewRiggingToolStripMenuItem";
            resources.ApplyResources(viewRiggingToolStripMenuItem, "viewRiggingToolStripMenuItem");
            viewRiggingToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewLevelToolStripMenuItem
            // 
            viewLevelToolStripMenuItem.Name = "viewLevelToolStripMenuItem";
            resources.ApplyResources(viewLevelToolStripMenuItem, "viewLevelToolStripMenuItem");
            viewLevelToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewFrequencyToolStripMenuItem
            // 
            viewFrequencyToolStripMenuItem.Name = "viewFrequencyToolStripMenuItem";
            resources.ApplyResources(viewFrequencyToolStripMenuItem, "viewFrequencyToolStripMenuItem");
            viewFrequencyToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewTimeOfArrivalMenuItem
            // 
            viewTimeOfArrivalMenuItem.Name = "viewTimeOfArrivalMenuItem";
            resources.ApplyResources(viewTimeOfArrivalMenuItem, "viewTimeOfArrivalMenuItem");
            viewTimeOfArrivalMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewDistributionGraphToolStripMenuItem
            // 
            viewDistributionGraphToolStripMenuItem.Name = "viewDistributionGraphToolStripMenuItem";
            resources.ApplyResources(viewDistributionGraphToolStripMenuItem, "viewDistributionGraphToolStripMenuItem");
            viewDistributionGraphToolStripMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewFilterMenuItem
            // 
            viewFilterMenuItem.Name = "viewFilterMenuItem";
            resources.ApplyResources(viewFilterMenuItem, "viewFilterMenuItem");
            viewFilterMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // viewGlobalFilterMenuItem
            // 
            viewGlobalFilterMenuItem.Name = "viewGlobalFilterMenuItem";
            resources.ApplyResources(viewGlobalFilterMenuItem, "viewGlobalFilterMenuItem");
            viewGlobalFilterMenuItem.Click += OnToggleToolWindowClicked;
            // 
            // toolStripSeparatorBelowFloatShowHide
            // 
            toolStripSeparatorBelowFloatShowHide.Name = "toolStripSeparatorBelowFloatShowHide";
            resources.ApplyResources(toolStripSeparatorBelowFloatShowHide, "toolStripSeparatorBelowFloatShowHide");
            // 
            // toolStripMenuItemLayoutSeparatorEnd
            // 
            toolStripMenuItemLayoutSeparatorEnd.Name = "toolStripMenuItemLayoutSeparatorEnd";
            resources.ApplyResources(toolStripMenuItemLayoutSeparatorEnd, "toolStripMenuItemLayoutSeparatorEnd");
            // 
            // removeWindowLayoutToolStripMenuItem
            // 
            removeWindowLayoutToolStripMenuItem.Name = "removeWindowLayoutToolStripMenuItem";
            resources.ApplyResources(removeWindowLayoutToolStripMenuItem, "removeWindowLayoutToolStripMenuItem");
            // 
            // replaceToolStripMenuItem
            // 
            replaceToolStripMenuItem.Name = "replaceToolStripMenuItem";
            resources.ApplyResources(replaceToolStripMenuItem, "replaceToolStripMenuItem");
            // 
            // storeLayoutToolStripMenuItem
            // 
            storeLayoutToolStripMenuItem.Name = "storeLayoutToolStripMenuItem";
            resources.ApplyResources(storeLayoutToolStripMenuItem, "storeLayoutToolStripMenuItem");
            storeLayoutToolStripMenuItem.Click += OnStoreLayoutClicked;
            // 
            // toolStripMenuItem11
            // 
            toolStripMenuItem11.Name = "toolStripMenuItem11";
            resources.ApplyResources(toolStripMenuItem11, "toolStripMenuItem11");
            // 
            // resetLayoutToolStripMenuItem
            // 
            resetLayoutToolStripMenuItem.Name = "resetLayoutToolStripMenuItem";
            resources.ApplyResources(resetLayoutToolStripMenuItem, "resetLayoutToolStripMenuItem");
            resetLayoutToolStripMenuItem.Click += OnResetLayoutClicked;
            // 
            // windowLayoutsInEineTextdateiSpeichernToolStripMenuItem
            // 
            windowLayoutsInEineTextdateiSpeichernToolStripMenuItem.Name = "windowLayoutsInEineTextdateiSpeichernToolStripMenuItem";
            resources.ApplyResources(windowLayoutsInEineTextdateiSpeichernToolStripMenuItem, "windowLayoutsInEineTextdateiSpeichernToolStripMenuItem");
            windowLayoutsInEineTextdateiSpeichernToolStripMenuItem.Click += OnSaveLayoutsToFileClicked;
            // 
            // toolStripMenuItemSelectColorTheme
            // 
            toolStripMenuItemSelectColorTheme.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            defaultThemeToolStripMenuItem,
            darkThemeToolStripMenuItem});
            toolStripMenuItemSelectColorTheme.Name = "toolStripMenuItemSelectColorTheme";
            resources.ApplyResources(toolStripMenuItemSelectColorTheme, "toolStripMenuItemSelectColorTheme");
            // 
            // defaultThemeToolStripMenuItem
            // 
            defaultThemeToolStripMenuItem.Name = "defaultThemeToolStripMenuItem";
            resources.ApplyResources(defaultThemeToolStripMenuItem, "defaultThemeToolStripMenuItem");
            defaultThemeToolStripMenuItem.Click += OnDefaultThemeClicked;
            // 
            // darkThemeToolStripMenuItem
            // 
            darkThemeToolStripMenuItem.Name = "darkThemeToolStripMenuItem";
            resources.ApplyResources(darkThemeToolStripMenuItem, "darkThemeToolStripMenuItem");
            darkThemeToolStripMenuItem.Click += OnDarkThemeClicked;
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            indexToolStripMenuItem,
            toolStripSeparator4,
            telvetixFocusWebsiteToolStripMenuItem,
            signUpForNewsToolStripMenuItem,
            toolStripSeparator5,
            aboutSYSTEMNAMEToolStripMenuItem,
            aboutSystemSeparator,
            aboutTELVETIXFocus2ToolStripMenuItem});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(helpToolStripMenuItem, "helpToolStripMenuItem");
            helpToolStripMenuItem.DropDownOpening += OnHelpMenuOpening;
            // 
            // indexToolStripMenuItem
            // 
            indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            resources.ApplyResources(indexToolStripMenuItem, "indexToolStripMenuItem");
            indexToolStripMenuItem.Click += OnHelpIndexClicked;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
            // 
            // telvetixFocusWebsiteToolStripMenuItem
            // 
            telvetixFocusWebsiteToolStripMenuItem.Name = "telvetixFocusWebsiteToolStripMenuItem";
            resources.ApplyResources(telvetixFocusWebsiteToolStripMenuItem, "telvetixFocusWebsiteToolStripMenuItem");
            telvetixFocusWebsiteToolStripMenuItem.Click += OnWebsiteClicked;
            // 
            // signUpForNewsToolStripMenuItem
            // 
            signUpForNewsToolStripMenuItem.Name = "signUpForNewsToolStripMenuItem";
            resources.ApplyResources(signUpForNewsToolStripMenuItem, "signUpForNewsToolStripMenuItem");
            signUpForNewsToolStripMenuItem.Click += OnSignUpForNewsClicked;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
            // 
            // aboutSYSTEMNAMEToolStripMenuItem
            // 
            aboutSYSTEMNAMEToolStripMenuItem.Name = "aboutSYSTEMNAMEToolStripMenuItem";
            resources.ApplyResources(aboutSYSTEMNAMEToolStripMenuItem, "aboutSYSTEMNAMEToolStripMenuItem");
            aboutSYSTEMNAMEToolStripMenuItem.Click += OnAboutSystemClicked;
            // 
            // aboutSystemSeparator
            // 
            aboutSystemSeparator.Name = "aboutSystemSeparator";
            resources.ApplyResources(aboutSystemSeparator, "aboutSystemSeparator");
            // 
            // aboutTELVETIXFocus2ToolStripMenuItem
            // 
            aboutTELVETIXFocus2ToolStripMenuItem.Name = "aboutTELVETIXFocus2ToolStripMenuItem";
            resources.ApplyResources(aboutTELVETIXFocus2ToolStripMenuItem, "aboutTELVETIXFocus2ToolStripMenuItem");
            aboutTELVETIXFocus2ToolStripMenuItem.Click += OnAboutClicked;
            // 
            // windowLayoutsInTextdateiSpeichernFileDialog
            // 
            windowLayoutsInTextdateiSpeichernFileDialog.DefaultExt = "txt";
            resources.ApplyResources(windowLayoutsInTextdateiSpeichernFileDialog, "windowLayoutsInTextdateiSpeichernFileDialog");
            // 
            // toolStripMenuItemStartLinearryFilterOptimizer
            // 
            toolStripMenuItemStartLinearryFilterOptimizer.Name = "toolStripMenuItemStartLinearryFilterOptimizer";
            toolStripMenuItemStartLinearryFilterOptimizer.Visible = false;
            toolStripMenuItemStartLinearryFilterOptimizer.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
            | System.Windows.Forms.Keys.I)));
            toolStripMenuItemStartLinearryFilterOptimizer.Click += OnStartFilterOptimizerClicked;
            // 
            // toolStripMenuItemShowProjectStatus
            // 
            toolStripMenuItemShowProjectStatus.Name = "toolStripMenuItemShowProjectStatus";
            toolStripMenuItemShowProjectStatus.Visible = false;
            toolStripMenuItemShowProjectStatus.ShortcutKeys = System.Windows.Forms.Keys.F8;
            toolStripMenuItemShowProjectStatus.Click += OnShowProjectStatusClicked;
            // 
            // _panelLogo
            // 
            resources.ApplyResources(_panelLogo, "_panelLogo");
            _panelLogo.Name = "_panelLogo";
            _panelLogo.CurrentSystem = null;
            _panelLogo.Clicked += OnAboutSystemClicked;
            // 
            // TELVETIXFocus2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(toolStripContainer1);
            this.Controls.Add(_panelLogo);
            this.Controls.Add(menuStripMainMenu);
            this.Controls.Add(_statusStrip);
            this.DoubleBuffered = true;
            this.MainMenuStrip = menuStripMainMenu;
            this.Name = "TELVETIXFocus2";
            this.FormClosing += OnFormClosing;
            this.FormClosed += OnFormClosed;
            this.Load += OnFormLoad;
            this.Shown += OnFormShown;
            toolStripContainer1.ContentPanel.ResumeLayout(false);
            toolStripContainer1.ResumeLayout(false);
            toolStripContainer1.PerformLayout();
            _statusStrip.ResumeLayout(false);
            _statusStrip.PerformLayout();
            menuStripMainMenu.ResumeLayout(false);
            menuStripMainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Wraps OnUndoClicked for StaticState.OnClose; the handler reads neither argument, so null
        /// is passed.
        /// </summary>
        private void Undo()
        {
            OnUndoClicked(null, null);
        }

        private void Redo()
        {
            OnRedoClicked(null, null);
        }

        /// <summary>
        /// Runs through the undo history's Execute from OnFormClosed. It disposes the watcher,
        /// scene, context and container, setting _scene to null so later level hook calls take the
        /// null-scene path. It then stops top-view rendering and pumps messages five times at 50
        /// ms, about 250 ms, before the settings are saved.
        /// </summary>
        private void ShutDown()
        {
            _soundSourcesWatcher.Dispose();

            // unsubscribe params for plots
            _scene.Saved -= OnSceneSaved;

            _scene.Dispose();

            _scene = null;
            _context.TableRefs.Initialize();
            _context.Dispose();
            _container.Dispose();

            _topView.StopRendering();

            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            Settings2.Save();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // some more unsubscribes
            ThemeManager.CurrentTheme.ThemeChanged -= OnThemeChanged;
            // The settings objects are static and outlive the form, so detaching these handlers
            // stops them from keeping the form reachable.
            BRASATRA.Focus.Properties.Settings.Default.SettingsLoaded -= OnSettingsLoaded;
            BRASATRA.Focus.GuiSettings.Instance.SettingsSaving -= OnGuiSettingsSaving;
            BRASATRA.Focus.Properties.Settings.Default.PropertyChanged -= OnSettingsPropertyChanged;
            BRASATRA.Focus.Properties.Settings.Default.SettingsSaving -= OnSettingsSaving;
        }
    }
}
