/*
 * Reads the plugin list that a license carries, and exposes the application settings as injectable
 * objects. Each exported type is composed by MEF. The two plugin readers both parse the metadata
 * XML that MetadataValidator builds from the license's plugin files, walk metadata/plugins, and
 * match each entry to its file by name. One reader produces descriptive PluginMetadata; the other
 * checks each file's signature and yields PluginRegistration entries. The small factories wrap
 * host objects in adapters. The settings classes read MainForm.Settings2 and turn its
 * PropertyChanged notifications into typed events until they are disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BRASATRA.Plugin;
using BRASATRA.Plugin.PositionOrientation;
using BRASATRA.Plugin.SecondaryProperties;
using BRASATRA.Plugin.VirtualDSP.OutputFilters;
using ArgumentGuard = Geometry.ArgumentGuard;
using EventRaiser = S4.Core.EventRaiser;

namespace Licensing
{
    /// <summary>
    /// Turns the license's plugin metadata into PluginMetadata records, loading each plugin file
    /// only to read its module lists.
    /// </summary>
    [Export]
    internal class PluginMetadataProvider2 : IRecordStream
    {
        /// <summary>
        /// Stands in for both module lists when a plugin file yields no IPluginInfo, so the record
        /// is still produced and the missing information is visible.
        /// </summary>
        private const string UnknownPluginInfo = "unknown_because_plugin_info_failed_to_instantiate";

        /// <summary>
        /// The highest metadata format this reader accepts; only its Priority (major) is compared,
        /// and Offset appears only in the error text.
        /// </summary>
        private readonly ICountRange supportedPluginMetadataFormatVersion;

        private readonly IDataLoader pluginTypeInstantiator;

        public PluginMetadataProvider2(ICountRange supportedPluginMetadataFormatVersion,
           IDataLoader pluginTypeInstantiator)
        {
            ArgumentGuard.ThrowIfNullNamed(supportedPluginMetadataFormatVersion, "supportedPluginMetadataFormatVersion");
            ArgumentGuard.ThrowIfNullNamed(pluginTypeInstantiator, "pluginTypeInstantiator");
            this.supportedPluginMetadataFormatVersion = supportedPluginMetadataFormatVersion;
            this.pluginTypeInstantiator = pluginTypeInstantiator;
        }

        /// <summary>
        /// Throws when the document's major format version is newer than the supported one; an
        /// equal or older major, with any minor, passes.
        /// </summary>
        private void VerifyFormatVersion(XContainer xml)
        {
            var versionAttribute = xml
                .Element("metadata")
                .Attribute("version");
            // A metadata element without a version attribute counts as format 1.0.
            var major = 1;
            var minor = 0;
            if (versionAttribute != null)
            {
                // "2.3" gives major 2 and minor 3, while "2" gives major 2 and keeps minor 0; a
                // non-numeric part makes int.Parse throw.
                var versionParts = versionAttribute.Value.Split('.').Select(int.Parse).ToArray();
                major = versionParts[0];
                if (versionParts.Length > 1)
                {
                    minor = versionParts[1];
                }
            }
            // With Priority 1, metadata "1.9" passes but "2.0" throws, because the minor part is
            // never checked.
            if (supportedPluginMetadataFormatVersion.Priority
            < major)
            {
                throw new InvalidOperationException(
                    $"The format of the plugin metadata ({major}.{minor}) is not supported ({supportedPluginMetadataFormatVersion.Priority}.{supportedPluginMetadataFormatVersion.Offset}).");
            }
        }

        /// <summary>
        /// An iterator, so parsing, version checking and plugin loading run only as the caller
        /// enumerates, and any exception surfaces then rather than at the call.
        /// </summary>
        public IEnumerable<PluginMetadata> ReadPlugins(eaba.License license)
        {
            var pluginFiles = license.Content.PluginFiles.ToArray();
            var metadata = MetadataValidator.ParseMetadata(pluginFiles);
            // A license whose files yield no metadata gives an empty sequence, and the version is
            // not checked.
            if (metadata.IsEmpty)
                yield break;
            VerifyFormatVersion(metadata.Value);
            var plugins = metadata.Value.Element("metadata")
                .Element("plugins");
            foreach (var plugin in plugins.Elements())
            {
                var name = plugin.Element("name").Attribute("value").Value;
                var version = plugin.Attribute("version").Value;
                var fileName = plugin.Attribute("file").Value;
                // Single requires exactly one plugin file with the listed name; zero or several
                // matches throw.
                var pluginInfo = pluginTypeInstantiator.LoadPlugin<IPluginInfo>(
                    pluginFiles.Single(file => file.Name == fileName).Content);
                // A missing attribute compares null with "true" and gives false; the value is
                // compared case-insensitively, so "True" counts.
                var isNecessaryForGll = plugin.Attribute("necessityForGll")
                    ?.Value
                    .ToLower(CultureInfo.InvariantCulture) == "true";
                var exceptionsFromNecessityForGll = plugin.Element("exceptionsFromNecessityForGll")
                    .Elements("product")
                    .Select(product => product.Attribute("name").Value)
                    .ToArray();
                // A file that yields no plugin info still gets a record, with the placeholder in
                // both module lists.
                if (pluginInfo.IsEmpty)
                {
                    yield return new PluginMetadata(
                        name,
                        version,
                        isNecessaryForGll,
                        new List<string> { UnknownPluginInfo },
                        new List<string> { UnknownPluginInfo },
                        exceptionsFromNecessityForGll);
                    continue;
                }
                yield return new PluginMetadata(
                    name,
                    version,
                    isNecessaryForGll,
                    pluginInfo.Value.MandatoryPluginModules,
                    pluginInfo.Value.OptionalPluginModules,
                    exceptionsFromNecessityForGll);
            }
        }
    }

    /// <summary>
    /// Builds a SecondaryPropertiesView for a controller, sharing the one GUI framework instance
    /// given at construction.
    /// </summary>
    [Export]
    internal class SecondaryPropertiesControllerFactory : ISecondaryPropertiesHandler
    {
        private readonly s4fgi.GuiFramework guiFramework;

        public SecondaryPropertiesControllerFactory(s4fgi.GuiFramework guiFramework)
        {
            this.guiFramework = guiFramework;
        }

        public IKeyValue CreateController(ISecondaryPropertiesController controller)
        {
            return new SecondaryPropertiesView(controller, guiFramework);
        }
    }

    /// <summary>
    /// Builds a SecondaryPropertiesAdapter for a model, passing along the controller factory it was
    /// given.
    /// </summary>
    [Export]
    internal class SecondaryPropertiesModelFactory : ISecondaryPropertiesSetter
    {
        private readonly ISecondaryPropertiesHandler controllerFactory;

        public SecondaryPropertiesModelFactory(ISecondaryPropertiesHandler controllerFactory)
        {
            this.controllerFactory = controllerFactory;
        }

        public IQueryFactory2 CreateModel(ISecondaryPropertiesController controller, object model)
        {
            return new SecondaryPropertiesAdapter(controller, model, controllerFactory);
        }
    }

    /// <summary>
    /// Each call wraps the given panel model in a new PositionOrientationAdapter.
    /// </summary>
    [Export]
    internal class PositionOrientationFactory : IPositionProvider
    {
        public IPositionOrientation CreatePositionOrientation(IPanelModel model)
        {
            return new PositionOrientationAdapter(model);
        }
    }

    /// <summary>
    /// Each call wraps the given unit manager in a new UnitSystemAdapter.
    /// </summary>
    [Export]
    internal class ProcessingModuleFactory : IProjectLoader
    {
        public IProcessingModule CreateProcessingModule(Measurement.IUnitManager unitSink)
        {
            return new UnitSystemAdapter(unitSink);
        }
    }

    /// <summary>
    /// Each call creates a ChannelInfoProvider for the sound source, sharing the injected opener.
    /// </summary>
    [Export]
    internal class OutputChannelsAccessFactory : IOutputChannelsProvider
    {
        private readonly IOpener opener;

        public OutputChannelsAccessFactory(IOpener opener)
        {
            this.opener = opener;
        }

        public IOutputChannelsAccess CreateOutputChannelsAccess(ISoundSourceItem soundSource)
        {
            return new ChannelInfoProvider(soundSource, opener);
        }
    }

    /// <summary>
    /// Each call wraps the sound source in a new OutputFilterAccess.
    /// </summary>
    [Export]
    internal class OutputFilterAccessFactory : IOutputFilterProvider
    {
        public IOutputFilterAccess CreateOutputFilterAccess(ISoundSourceItem soundSource)
        {
            return new OutputFilterAccess(soundSource);
        }
    }

    [Export]
    internal partial class SignedPluginMetadataReader : IWorkItemSource
    {
        /// <summary>
        /// Passed as the public key on each signature check; signatures that do not verify against
        /// it leave the plugin marked as unsigned.
        /// </summary>
        public const string SignatureVerificationKey = "RUNTMzAAAAB9ajIl3QQfBZR/zBwOXNjdzgtD4cPinGDt06zaoFv35Jk7ZamSStIgQGCuF/DRq6JkGqTbnGZwoWngPZG7YSY2TimmZBPSns+RCV6u+GK+PkvTGXirjk2EEtofM79q8ng=";

        /// <summary>
        /// Maps each loop mode to the host modules a plugin registers for, with DefaultScopes as
        /// the fallback.
        /// </summary>
        private readonly IAudienceMap pluginModules;

        private readonly BRASATRA.Cryptography.IDigitalSigning digitalSigning;

        private readonly IDataLoader pluginTypeInstantiator;

        private readonly Signing.IHasher hashFunction;

        private readonly Signing.IPayloadComposer hashDataAggregator;

        public SignedPluginMetadataReader(IAudienceMap pluginModules, Signing.IHasher hashFunction,
            Signing.IPayloadComposer hashDataAggregator, BRASATRA.Cryptography.IDigitalSigning digitalSigning, IDataLoader pluginTypeInstantiator)
        {
            ArgumentGuard.ThrowIfNullNamed(pluginModules, "pluginModules");
            ArgumentGuard.ThrowIfNullNamed(hashFunction, "hashFunction");
            ArgumentGuard.ThrowIfNullNamed(hashDataAggregator, "hashDataAggregator");
            ArgumentGuard.ThrowIfNullNamed(digitalSigning, "digitalSigning");
            ArgumentGuard.ThrowIfNullNamed(pluginTypeInstantiator, "pluginTypeInstantiator");
            this.pluginModules = pluginModules;
            this.digitalSigning = digitalSigning;
            this.pluginTypeInstantiator = pluginTypeInstantiator;
            this.hashDataAggregator = hashDataAggregator;
            this.hashFunction = hashFunction;
        }

        /// <summary>
        /// Unlike ReadPlugins this builds the full list eagerly, so loading and verification errors
        /// surface at the call.
        /// </summary>
        public IEnumerable<PluginRegistration> ReadSignedPluginMetadata(eaba.License license)
        {
            var pluginFiles = license.Content.PluginFiles.ToArray();
            var metadata = MetadataValidator.ParseMetadata(pluginFiles);
            if (metadata.IsEmpty)
            {
                // No metadata gives an empty array rather than an error.
                return new PluginRegistration[0];
            }

            var registrations = new List<PluginRegistration>();
            foreach (var plugin in metadata.Value.Element("metadata").Element("plugins").Elements())
            {
                var fileName = plugin.Attribute("file").Value;
                var version = plugin.Attribute("version").Value;
                var name = plugin.Element("name").Attribute("value").Value;
                // Exactly one plugin file must carry the listed name, or Single throws.
                var content = pluginFiles.Single(file => file.Name == fileName).Content;
                var signature = plugin.Element("signature");
                // A plugin entry without a signature element keeps false and is still registered,
                // only as unsigned.
                var isSignatureValid = false;
                if (signature != null)
                {
                    var hash = hashFunction.Hash(content);
                    // The signed data combines the plugin hash with the system's maker and name. A
                    // signature is therefore only valid for this exact plugin file inside this
                    // system.
                    var signedData = hashDataAggregator.Compose(hash, license.Manufacturer, license.Name);
                    // A malformed signature or key that makes verification throw ArgumentException
                    // is treated as an invalid signature; other exceptions propagate.
                    try
                    {
                        isSignatureValid = digitalSigning.VerifySignedHash(signedData, signature.Value, new BRASATRA.Cryptography.PublicKey(SignatureVerificationKey));
                    }
                    catch (ArgumentException)
                    {
                        isSignatureValid = false;
                    }
                }

                // The label reads as "name version (file)", for example "Mixer 1.2 (mixer.dll)".
                var registration = ReadSignedPluginMetadata(
                    content,
                    TargetModeExtensions.ToTargetMode(license),
                    name + " " + version + " (" + fileName + ")",
                    isSignatureValid);
                // Files that load no IPluginInstance are left out of the list.
                if (registration.HasValue)
                {
                    registrations.Add(registration.Value);
                }
            }

            return registrations;
        }

        /// <summary>
        /// Loads the plugin instance from the file's bytes and registers it for the host modules of the system's
        /// mode (the default modules where the mode has none of its own); only a plugin with a valid signature is
        /// enabled. A file that holds no plugin instance gives no registration.
        /// </summary>
        private s4co.Optional<PluginRegistration> ReadSignedPluginMetadata(byte[] content, LoopMode mode, string assemblyPath, bool isSignatureValid)
        {
            var pluginInstance = pluginTypeInstantiator.LoadPlugin<IPluginInstance>(content);
            if (pluginInstance.IsEmpty)
            {
                return s4co.Optional<PluginRegistration>.None();
            }

            IEnumerable<string> modules;
            // A mode absent from ChannelScopes falls back to DefaultScopes.
            if (!pluginModules.ChannelScopes.TryGetValue(mode, out modules))
            {
                modules = pluginModules.DefaultScopes;
            }

            return new PluginRegistration(assemblyPath, pluginInstance.Value, modules, isSignatureValid);
        }
    }

    /// <summary>
    /// The three feature providers split a '|'-separated setting, so "a|b" gives "a" and "b" and an
    /// empty setting gives one empty name.
    /// </summary>
    [Export]
    internal class GllsFeature01Provider : INameList
    {
        public IEnumerable<string> Names => MainForm.Settings2.GllsEnabled_Feature_01.Split('|');
    }

    [Export]
    internal class GllsFeature03Provider : ITagList
    {
        public IEnumerable<string> Names => MainForm.Settings2.GllsEnabled_Feature_03.Split('|');
    }

    [Export]
    internal class GllsFeature02Provider : ILabelList
    {
        public IEnumerable<string> Names => MainForm.Settings2.GllsEnabled_Feature_02.Split('|');
    }

    /// <summary>
    /// Relays changes to the two group-cabinet-gain settings as their own events, until disposed.
    /// </summary>
    [Export]
    internal class GroupCabinetGainsSettings : IStatusSource, IDisposable
    {
        /// <summary>
        /// Maps a settings property name to the handler that raises the matching event; names not
        /// listed are ignored.
        /// </summary>
        private readonly Dictionary<string, Action> propertyChangedHandlers;

        public GroupCabinetGainsSettings()
        {
            propertyChangedHandlers = new Dictionary<string, Action>
            {
                { "GroupCabinetGainsEnabled", OnGroupCabinetGainsEnabledChanged },
                { "GroupCabinetGainsGroupSize", OnGroupCabinetGainsGroupSizeChanged }
            };

            MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;
        }

        public bool GroupCabinetGainsEnabled => MainForm.Settings2.GroupCabinetGainsEnabled;

        /// <summary>
        /// The group size setting is hidden while the feature is off, for example a stored 4 reads
        /// as 1 when disabled.
        /// </summary>
        public int GroupCabinetGainsGroupSize => GroupCabinetGainsEnabled ? MainForm.Settings2.GroupCabinetGainsGroupSize : 1;

        public event Action GroupCabinetGainsEnabledChanged;

        public event Action GroupCabinetGainsGroupSizeChanged;

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
        }

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Notifications for unrelated settings return here without raising anything.
            if (!propertyChangedHandlers.Keys.Contains(propertyChangedEventArgs.PropertyName))
            {
                return;
            }

            propertyChangedHandlers[propertyChangedEventArgs.PropertyName]();
        }

        private void OnGroupCabinetGainsEnabledChanged()
        {
            EventRaiser.Raise(GroupCabinetGainsEnabledChanged);
        }

        private void OnGroupCabinetGainsGroupSizeChanged()
        {
            EventRaiser.Raise(GroupCabinetGainsGroupSizeChanged);
        }
    }

    /// <summary>
    /// Caches the expert mode flag and raises ExpertModeChanged only when the setting actually
    /// differs from the cached value.
    /// </summary>
    [Export]
    public class ExpertModeSettings : IReadyState, IDisposable
    {
        private bool isExpertMode;

        /// <summary>
        /// The value is read before subscribing, so the first notification compares against the
        /// current state.
        /// </summary>
        public ExpertModeSettings()
        {
            UpdateExpertMode();
            MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;
        }

        public event Action ExpertModeChanged;

        public bool IsExpertMode => isExpertMode;

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
        }

        private void UpdateExpertMode()
        {
            isExpertMode = MainForm.Settings2.ExpertMode;
        }

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Every settings notification triggers this comparison whatever property it names, but
            // the event fires only on a real change of ExpertMode.
            if (isExpertMode != MainForm.Settings2.ExpertMode)
            {
                UpdateExpertMode();
                EventRaiser.Raise(ExpertModeChanged);
            }
        }
    }

    /// <summary>
    /// A plain text holder whose Text starts as an empty string, not null.
    /// </summary>
    [Export]
    internal class TextSetting : INamed
    {
        private string text;
        public string Text
        {
            get => text;
            set => text = value;
        }

        public TextSetting()
        {
            Text = "";
        }
    }

    [Export]
    internal class CoverageAreasSettings : IToggleSource, IDisposable
    {
        /// <summary>
        /// Must match the settings property's name exactly, since notifications are filtered by
        /// this string.
        /// </summary>
        private const string AreCoverageAreasVisiblePropertyName = "AreCoverageAreasVisible";

        public CoverageAreasSettings()
        {
            MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;
        }

        public bool AreCoverageAreasVisible
        {
            get => MainForm.Settings2.AreCoverageAreasVisible;
            // Setting writes straight through to the settings and raises the event at once.
            set
            {
                MainForm.Settings2.AreCoverageAreasVisible = value;
                EventRaiser.Raise(CoverageAreasVisibleChanged);
            }
        }

        public event Action CoverageAreasVisibleChanged;

        /// <summary>
        /// Covers changes made elsewhere in the settings, such as from another view.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != AreCoverageAreasVisiblePropertyName)
            {
                return;
            }

            EventRaiser.Raise(CoverageAreasVisibleChanged);
        }

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }

    /// <summary>
    /// Caches four level-view settings and refreshes each one, then raises its own event, when the
    /// settings report a change to it.
    /// </summary>
    [Export]
    internal class LevelViewSettings : ISensorSource, IDisposable
    {
        private bool synchronizeWithLevelView;

        private bool scaleAuto;

        private double lowerLimit;
        private double upperLimit;

        /// <summary>
        /// Subscribing before the initial reads means a change arriving meanwhile still updates the
        /// cache.
        /// </summary>
        public LevelViewSettings()
        {
            MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;
            UpdateSynchronizeWithLevelView();

            UpdateScaleAuto();

            UpdateLowerLimit();

            UpdateUpperLimit();
        }

        public bool SynchronizeWithLevelView
        {
            get => synchronizeWithLevelView;
        }

        public event Action SynchronizeWithLevelViewChanged;

        public bool ScaleAuto
        {
            get => scaleAuto;
        }

        public event Action ScaleAutoChanged;

        public double LowerLimit
        {
            get => lowerLimit;
        }

        public event Action LowerLimitChanged;

        public double UpperLimit
        {
            get => upperLimit;
        }

        public event Action UpperLimitChanged;

        private void UpdateLowerLimit()
        {
            lowerLimit = MainForm.Settings2.LevelViewLowerLimit;
        }

        private void UpdateUpperLimit()
        {
            upperLimit = MainForm.Settings2.LevelViewUpperLimit;
        }

        private void UpdateScaleAuto()
        {
            scaleAuto = MainForm.Settings2.LevelViewScaleAuto;
        }

        private void UpdateSynchronizeWithLevelView()
        {
            synchronizeWithLevelView = MainForm.Settings2.LevelView_SynchronizeWithLevelView;
        }

        /// <summary>
        /// Each branch refreshes the cached field before raising its event, so handlers read the
        /// new value; other property names are ignored.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "LevelView_SynchronizeWithLevelView")
            {
                UpdateSynchronizeWithLevelView();
                EventRaiser.Raise(SynchronizeWithLevelViewChanged);
            }
            else if (propertyChangedEventArgs.PropertyName == "LevelViewScaleAuto")
            {
                UpdateScaleAuto();
                EventRaiser.Raise(ScaleAutoChanged);
            }
            else if (propertyChangedEventArgs.PropertyName == "LevelViewLowerLimit")
            {
                UpdateLowerLimit();
                EventRaiser.Raise(LowerLimitChanged);
            }
            else if (propertyChangedEventArgs.PropertyName == "LevelViewUpperLimit")
            {
                UpdateUpperLimit();
                EventRaiser.Raise(UpperLimitChanged);
            }
        }

        public void Dispose()
        {
            MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }

    /// <summary>
    /// Reads and writes the sound-pressure summation settings directly, raising one shared event
    /// after either value is set.
    /// </summary>
    internal class SoundPressureSummationSettings : IValueSource
    {
        public double SoundPressureSummationLimitFrequency
        {
            get => MainForm.Settings2.SoundPressureSummationLimitFrequency;
            set
            {
                // Zero is allowed; only a negative frequency is rejected, and then nothing is
                // stored or raised.
                if (value < 0)
                    throw new ArgumentException("The Frequency can not be negativ.");

                MainForm.Settings2.SoundPressureSummationLimitFrequency = value;
                EventRaiser.Raise(SoundPressureSummationChanged);
            }
        }

        public bool SoundPressureSummationComplexEnabled
        {
            get => MainForm.Settings2.SoundPressureSummationComplexSummationEnabled;
            set
            {
                MainForm.Settings2.SoundPressureSummationComplexSummationEnabled = value;
                EventRaiser.Raise(SoundPressureSummationChanged);
            }
        }

        public event Action SoundPressureSummationChanged;
    }
}
