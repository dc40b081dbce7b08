/*
 * Holds process-wide static slots for shared windows, panels, value holders, callbacks, the
 * culture name and a started flag. Any code can read or replace any slot through plain property
 * access, with no locking or change notification. ResetAll returns the slots to null and the
 * culture to its default, then resets static state kept by several other classes.
 */
using System;

namespace Licensing
{
    /// <summary>
    /// ObsoleteAttribute with only a message makes each use compile with a warning, not an error.
    /// </summary>
    [ObsoleteAttribute("This class should be removed as soon as the whole application is built via IoC/DI container.")]
    internal static class StaticState
    {
        /// <summary>
        /// Applied only by ResetAll. Before the first reset or assignment, CultureName is null.
        /// </summary>
        private const string DefaultCulture = "en-US";
        /// <summary>
        /// Typed as object, so readers must cast to the document type they expect.
        /// </summary>
        private static object activeDocument;
        private static MainForm mainWindow;
        private static OptionsForm optionsDialog;
        // Nothing in the tree sets or reads Controller and Documents, so their types are not known.
        private static object controller;
        private static object documents;
        private static ProjectSettingsForm projectSettingsDialog;
        private static TopViewDock resultsPanel;
        private static FrequencyResponseView frequencyResponse;
        private static ObjectPropertiesDock propertiesDock;
        private static ProjectPropertiesPanel projectProperties;
        private static DistributionView distribution;
        private static MappingSettingsToolbar mappingToolbar;
        private static IValueHolder3 primaryValue;
        private static IValueHolder3 secondaryValue;
        /// <summary>
        /// The callback slots may be null, and ResetAll sets them to null, so readers must check
        /// before invoking.
        /// </summary>
        private static Action onRefresh;
        private static Action<int> onProgress;
        private static Action onClose;
        private static Action onReset;
        private static TimeOfArrivalChart timeOfArrival;
        private static RiggingPanel rigging;
        private static LevelView levels;
        private static object activeSelection;
        private static MoveOriginForm coordinateReadout;
        private static s4sy.IStandardQueryFactory queryFactory;
        private static string cultureName;
        /// <summary>
        /// ResetAll does not touch this flag, so it keeps its value across a reset.
        /// </summary>
        private static bool isStarted;
        /// <summary>
        /// Every property is a bare field read or write. Code holding an earlier value is not told
        /// when a slot is replaced.
        /// </summary>
        public static object ActiveDocument
        {
            get => activeDocument;
            set => activeDocument = value;
        }
        public static MainForm MainWindow
        {
            get => mainWindow;
            set => mainWindow = value;
        }
        public static OptionsForm OptionsDialog
        {
            get => optionsDialog;
            set => optionsDialog = value;
        }
        public static object Controller
        {
            get => controller;
            set => controller = value;
        }
        public static object Documents
        {
            get => documents;
            set => documents = value;
        }
        public static ProjectSettingsForm ProjectSettingsDialog
        {
            get => projectSettingsDialog;
            set => projectSettingsDialog = value;
        }
        public static TopViewDock ResultsPanel
        {
            get => resultsPanel;
            set => resultsPanel = value;
        }
        public static FrequencyResponseView FrequencyResponse
        {
            get => frequencyResponse;
            set => frequencyResponse = value;
        }
        public static ObjectPropertiesDock PropertiesDock
        {
            get => propertiesDock;
            set => propertiesDock = value;
        }
        public static ProjectPropertiesPanel ProjectProperties
        {
            get => projectProperties;
            set => projectProperties = value;
        }
        public static DistributionView Distribution
        {
            get => distribution;
            set => distribution = value;
        }
        public static MappingSettingsToolbar MappingToolbar
        {
            get => mappingToolbar;
            set => mappingToolbar = value;
        }
        /// <summary>
        /// PrimaryValue and SecondaryValue are separate slots of the same interface type, so each
        /// can be replaced or cleared independently.
        /// </summary>
        public static IValueHolder3 PrimaryValue
        {
            get => primaryValue;
            set => primaryValue = value;
        }
        public static IValueHolder3 SecondaryValue
        {
            get => secondaryValue;
            set => secondaryValue = value;
        }
        public static Action OnRefresh
        {
            get => onRefresh;
            set => onRefresh = value;
        }
        public static Action<int> OnProgress
        {
            get => onProgress;
            set => onProgress = value;
        }
        public static Action OnClose
        {
            get => onClose;
            set => onClose = value;
        }
        public static Action OnReset
        {
            get => onReset;
            set => onReset = value;
        }
        public static TimeOfArrivalChart TimeOfArrival
        {
            get => timeOfArrival;
            set => timeOfArrival = value;
        }
        public static RiggingPanel Rigging
        {
            get => rigging;
            set => rigging = value;
        }
        public static LevelView Levels
        {
            get => levels;
            set => levels = value;
        }
        public static object ActiveSelection
        {
            get => activeSelection;
            set => activeSelection = value;
        }
        public static MoveOriginForm CoordinateReadout
        {
            get => coordinateReadout;
            set => coordinateReadout = value;
        }
        public static s4sy.IStandardQueryFactory QueryFactory
        {
            get => queryFactory;
            set => queryFactory = value;
        }
        public static string CultureName
        {
            get => cultureName;
            set => cultureName = value;
        }
        public static bool IsStarted
        {
            get => isStarted;
            set => isStarted = value;
        }
        /// <summary>
        /// Clears this class's slots first, then calls the other classes' resets in a fixed order.
        /// If one of those calls throws, the slots here are already cleared but the later resets
        /// are skipped.
        /// </summary>
        public static void ResetAll()
        {
            ActiveDocument = null;
            MainWindow = null;
            OptionsDialog = null;
            Controller = null;
            Documents = null;
            ProjectSettingsDialog = null;
            ResultsPanel = null;
            FrequencyResponse = null;
            PropertiesDock = null;
            ProjectProperties = null;
            Distribution = null;
            MappingToolbar = null;
            PrimaryValue = null;
            SecondaryValue = null;
            OnRefresh = null;
            OnProgress = null;
            OnClose = null;
            OnReset = null;
            TimeOfArrival = null;
            Rigging = null;
            Levels = null;
            ActiveSelection = null;
            CoordinateReadout = null;
            QueryFactory = null;
            // The culture is restored to the default rather than null, so code reading CultureName
            // after a reset gets "en-US".
            CultureName = DefaultCulture;
            // From here on, the state being reset lives in other classes, not in this class's
            // fields.
            SoundScene.ClearStatics();
            BackgroundMappingWorker.SharedSettings = null;
            ThemeManager.ReinitializeState();
            MainForm.ResetStaticState();
            FormHost.HostForm = null;
        }
    }
}
