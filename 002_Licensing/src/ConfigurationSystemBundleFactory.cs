using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Filters out system definitions whose format is not supported anymore.
    /// </summary>
    [Export]
    internal class GllVersionFilter : IEntryFilter
    {
        /// <summary>
        /// Converting from GLL 1.0 is not supported anymore.
        /// </summary>
        /// <param name="descriptor">GLL metadata item to check.</param>
        /// <returns>True, if system definition should be imported, otherwise false.</returns>
        public bool IsUnsupportedGll(s4sy.DataTypeDescriptor descriptor)
        {
            // The method returns true for everything except GLL version 1.0, so true means "keep".
            // The comparison is an exact, case-sensitive string match.
            return !(descriptor.Name == "GLL" && descriptor.Version == "1.0");
        }
    }
    /// <summary>
    /// Imports the system definitions embedded in a project.
    /// </summary>
    [Export]
    internal class SystemDefinitionImporter : IQueryRunner
    {
        private readonly IQueryBuilder queryBuilder;
        private readonly IItemCollector itemCollector;
        private readonly IProjectSettings projectSettings;
        private readonly IKeyLookupByRecord keyLookup;
        private readonly s4sy.ILocalServer server;
        private readonly s4sy.IStandardQueryFactory standardQueryFactory;

        public SystemDefinitionImporter(IQueryBuilder builder, IKeyLookupByRecord lookup, s4sy.ILocalServer localServer, s4sy.IStandardQueryFactory queryFactory, IItemCollector collector, IProjectSettings settings)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(builder, "legacyExtractItemImporterOperation");
            s4ut.ArgumentGuard.ThrowIfNullNamed(lookup, "genSystemBundleItemImporterFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
            s4ut.ArgumentGuard.ThrowIfNullNamed(queryFactory, "standardQueryObjectFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(collector, "genSystemFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(settings, "appCustomiztaion");
            keyLookup = lookup;
            server = localServer;
            standardQueryFactory = queryFactory;
            itemCollector = collector;
            projectSettings = settings;
            queryBuilder = builder;
        }
        public System.Collections.Generic.IEnumerable<IImageInfo> ImportItems(Persistence2.IValueStore store)
        {
            // Slots whose database id is "null" come back as empty optionals. Indexes stay aligned
            // with the stored definition order.
            EventRunner.Optional<IRecordData>[] definitions = ReadDefinitions(store);
            // Only present definitions without additional files are imported directly. The rest go
            // through the query builder.
            System.Collections.Generic.List<int> standaloneIndices = GetStandaloneIndices(store, definitions);
            IRecordData[] records = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(standaloneIndices, (Func<int, IRecordData>)((int index) => definitions[index].Value)));
            System.Collections.Generic.List<IImageInfo> items = this.CreateMissingItems(records);
            // Standalone indices are excluded so the query builder does not produce items for the
            // same definitions a second time.
            items.AddRange(this.GetRemainingItems(store, standaloneIndices));
            return items;
        }
        private System.Collections.Generic.IEnumerable<IImageInfo> GetRemainingItems(Persistence2.IValueStore store, System.Collections.Generic.List<int> excludedIndices)
        {
            return queryBuilder.GetSystemDefinitionItems(store, excludedIndices);
        }
        private System.Collections.Generic.List<IImageInfo> CreateMissingItems(IRecordData[] records)
        {
            // This is materialised once, so the database query does not run again for every record
            // in the loop below.
            s4sy.IQueryResult[] compatibleResults = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(this.QueryExisting(records), (Func<s4sy.IQueryResult, bool>)this.IsCompatible));
            System.Collections.Generic.List<IImageInfo> items = new System.Collections.Generic.List<IImageInfo>();
            foreach (IRecordData record in records)
            {
                // A record is created only when no compatible, licensed database entry has the
                // same hash. Incompatible entries with a matching hash do not count.
                if (System.Linq.Enumerable.All(compatibleResults, (Func<s4sy.IQueryResult, bool>)delegate(s4sy.IQueryResult existing)
                {
                    return existing.Id != record.Hash;
                }))
                {
                    items.Add(keyLookup.Create(record));
                }
            }
            return items;
        }
        private bool IsCompatible(s4sy.IQueryResult result)
        {
            string compatibility;
            // Both flags must be present and exactly "true"; a missing key counts as incompatible.
            bool hasCompatibility = result.Flags.TryGetValue("FocusCompatibilityV3_1_13", out compatibility);
            string license;
            bool hasLicense = result.Flags.TryGetValue(projectSettings.LicenseFileName, out license);
            return hasCompatibility && hasLicense && compatibility == "true" && license == "true";
        }
        private System.Collections.Generic.IEnumerable<s4sy.IQueryResult> QueryExisting(System.Collections.Generic.IReadOnlyCollection<IRecordData> records)
        {
            // With no records the server is not queried at all.
            if (!System.Linq.Enumerable.Any<IRecordData>(records))
            {
                return System.Linq.Enumerable.Empty<s4sy.IQueryResult>();
            }

            s4sy.IQueryCallback<System.Collections.Generic.IEnumerable<s4sy.IQueryResult>> condition = standardQueryFactory.CreateForIds(System.Linq.Enumerable.Select(records, (Func<IRecordData, string>)((IRecordData record) => record.Hash)));
            return server.Execute(condition);
        }
        private static System.Collections.Generic.List<int> GetStandaloneIndices(Persistence2.IValueStore store, EventRunner.Optional<IRecordData>[] definitions)
        {
            System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
            for (int i = 0; i < definitions.Length; i++)
            {
                string key = string.Format("Enclosures.SystemDefinition[{0}].AdditionalFileCount", i);
                // A missing AdditionalFileCount key is read as 0.
                if (store.GetValue(key, 0) == 0 && definitions[i].HasValue)
                {
                    indices.Add(i);
                }
            }
            return indices;
        }
        private EventRunner.Optional<IRecordData>[] ReadDefinitions(Persistence2.IValueStore store)
        {
            int count = GetDefinitionCount(store);
            // The definitions are read eagerly so that GetStandaloneIndices and the selection by
            // index can use the same array.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, count), (Func<int, EventRunner.Optional<IRecordData>>)((int index) => itemCollector.ReadSystemDefinition(store, index))));
        }
        private static int GetDefinitionCount(Persistence2.IValueStore store)
        {
            return store.GetValue("Enclosures.SystemDefinitionCount", 0);
        }
    }
    /// <summary>
    /// Removes the database entries of empty system definitions.
    /// </summary>
    internal class EmptySystemDefinitionCleaner : IFlushable
    {
        #region Constants

        /// <summary>
        /// DB empty filename indicator which defines a DB file with no speaker definition.
        /// </summary>
        private const string EmptyDatabaseMarker = ".empty-system-definition-db";

        #endregion

        #region Fields

        /// <summary>
        /// A file system.
        /// </summary>
        private readonly System.IO.Abstractions.IFileSystem fileSystem;
        /// <summary>
        /// An application custom implementation.
        /// </summary>
        private readonly IProjectSettings projectSettings;
        /// <summary>
        /// A standard query object factory.
        /// </summary>
        private readonly s4sy.IStandardQueryFactory queryFactory;
        /// <summary>
        /// A command object factory.
        /// </summary>
        private readonly s4sy.ICommandObjectFactory commandFactory;
        /// <summary>
        /// A local server
        /// </summary>
        private readonly s4sy.ILocalServer server;
        /// <summary>
        /// Creator for message boxes.
        /// </summary>
        private readonly DialogService dialogService;
        /// <summary>
        /// Closes splash screen if being shown.
        /// </summary>
        private readonly System.Action closeSplash;

        #endregion

        #region Construction

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="files">A file system.</param>
        /// <param name="settings">An application custom implementation.</param>
        /// <param name="standardQueryFactory">A standard query object factory.</param>
        /// <param name="commandObjectFactory">A command object factory.</param>
        /// <param name="localServer">A local server.</param>
        /// <param name="messageBoxFactory">A message box factory.</param>
        /// <param name="closeSplashIfShown">A close splash if shown action.</param>
        /// <exception cref="ArgumentNullException">If any argument is null.</exception>
        public EmptySystemDefinitionCleaner(System.IO.Abstractions.IFileSystem files, IProjectSettings settings, s4sy.IStandardQueryFactory standardQueryFactory, s4sy.ICommandObjectFactory commandObjectFactory, s4sy.ILocalServer localServer, DialogService messageBoxFactory, System.Action closeSplashIfShown)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(files, "fileSystem,");
            s4ut.ArgumentGuard.ThrowIfNullNamed(settings, "applicationCustomization,");
            s4ut.ArgumentGuard.ThrowIfNullNamed(standardQueryFactory, "standardQueryObjectFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(commandObjectFactory, "commandObjectFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
            s4ut.ArgumentGuard.ThrowIfNullNamed(messageBoxFactory, "messageBoxFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(closeSplashIfShown, "closeSplashIfShown");
            fileSystem = files;
            projectSettings = settings;
            queryFactory = standardQueryFactory;
            commandFactory = commandObjectFactory;
            server = localServer;
            dialogService = messageBoxFactory;
            closeSplash = closeSplashIfShown;
        }
        #endregion

        #region API methods

        /// <summary>
        /// Deletes the empty database marker in the first temporary directory holding one and removes the matching database entries.
        /// </summary>
        public void RemoveEmptyDatabases()
        {
            // Only the first directory that holds a marker is processed. The method returns after
            // handling it, whether it succeeds or fails.
            foreach (System.IO.DirectoryInfo directory in LibraryLoader.GetTempDirectories())
            {
                string markerPath = fileSystem.Path.Combine(directory.FullName, EmptyDatabaseMarker);
                if (!fileSystem.File.Exists(markerPath))
                {
                    continue;
                }

                try
                {
                    // The marker is deleted before the database rows are removed. If deletion
                    // fails, a warning is shown and the rows are kept.
                    fileSystem.File.Delete(markerPath);
                }
                catch (System.Exception ex)
                {
                    // The splash screen is closed first so the warning dialog is not hidden behind
                    // it.
                    closeSplash();
                    MessageDialog dialog = dialogService.CreateMessageBox();
                    dialog.Text = string.Format(BRASATRA.Focus.Strings.WarningCleanInitialSearchDirectory, directory.FullName, ex.Message);
                    dialog.Caption = MainForm.ProductTitle;
                    dialog.Buttons = MessageButtons.Ok;
                    dialog.Icon = MessageIcon.Warning;
                    dialog.Show();
                    return;
                }

                var query = queryFactory.CreateForCriteria();
                query.AddCondition("Flags." + projectSettings.LicenseFileName, FlagStateConverter.FlagToString(true));
                foreach (s4sy.IQueryResult result in server.Execute(query))
                {
                    server.Execute(commandFactory.CreateRemoveCommand(), result);
                }

                return;
            }
        }
        #endregion

    }
    /// <summary>
    /// Custom system definition mangement processor.
    /// </summary>
    [Export]
    internal class SystemDefinitionEnumerator : IQueryBuilder
    {
        private readonly IDocumentStore documentStore;
        private readonly IRecordReader recordReader;
        private readonly IRefreshFactory refreshFactory;
        private readonly IProjectSettings projectSettings;
        private readonly IItemLookup itemLookup;

        public SystemDefinitionEnumerator(IDocumentStore systemDefinitionManager, IRecordReader converter, IItemLookup systemDefinitionItemImporterFactory, IRefreshFactory fixOperationFactory, IProjectSettings appCustomization)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(systemDefinitionManager, "systemDefinitionManager");
            s4ut.ArgumentGuard.ThrowIfNullNamed(converter, "converter");
            s4ut.ArgumentGuard.ThrowIfNullNamed(systemDefinitionItemImporterFactory, "systemDefinitionItemImporterFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(fixOperationFactory, "fixOperationFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(appCustomization, "appcustomization");
            itemLookup = systemDefinitionItemImporterFactory;
            documentStore = systemDefinitionManager;
            recordReader = converter;
            refreshFactory = fixOperationFactory;
            projectSettings = appCustomization;
        }

        public IEnumerable<IImageInfo> GetSystemDefinitionItems(Persistence2.IValueStore store, IEnumerable<int> excludedIndices = null)
        {
            if (excludedIndices == null)
            {
                // Null is treated as excluding nothing.
                excludedIndices = new int[0];
            }

            return this.GetDefinitions(store, excludedIndices).Select(itemLookup.Create);
        }
        private IEnumerable<IMediaInfo> GetDefinitions(Persistence2.IValueStore store, IEnumerable<int> excludedIndices)
        {
            int count = store.GetValue("Enclosures.SystemDefinitionCount", 0);
            // A zero or negative count yields an empty result without reading any entries.
            if (count <= 0)
            {
                return new IMediaInfo[0];
            }

            return this.GetDefinitions(store, count, excludedIndices);
        }
        private IEnumerable<IMediaInfo> GetDefinitions(Persistence2.IValueStore store, int count, IEnumerable<int> excludedIndices)
        {
            List<IMediaInfo> definitions = new List<IMediaInfo>();
            HashSet<string> seenIds = new HashSet<string>();
            HashSet<int> excluded = new HashSet<int>(excludedIndices);
            for (int i = 0; i < count; i++)
            {
                // Excluded indices are skipped before any store or database access.
                if (excluded.Contains(i))
                {
                    continue;
                }

                string key = string.Format("Enclosures.SystemDefinition[{0}].DatabaseId", i);
                string databaseId = null;
                bool hasDatabaseId = store.Exists(key);
                if (hasDatabaseId)
                {
                    databaseId = store.GetValue(key, string.Empty);
                    // A stored id that is already imported and compatible skips the definition
                    // without reading its data.
                    if (IsAlreadyImported(databaseId))
                    {
                        continue;
                    }
                }

                IMediaInfo definition = documentStore.ReadSystemDefinition(store, i);
                // The id is recomputed from the definition content and compared with the stored
                // id, which can differ.
                string dbFileId = recordReader.CreateItem(definition).Id;

                // When the stored id differs from the computed one, a refresh is run with both
                // ids. When no id was stored, nothing is refreshed.
                FixDatabaseId(store, hasDatabaseId, databaseId, dbFileId);
                // Duplicates within the project are dropped by computed id, so the first
                // occurrence is the one kept.
                if (!(IsAlreadyImported(dbFileId) || seenIds.Contains(dbFileId)))
                {
                    seenIds.Add(dbFileId);
                    definitions.Add(definition);
                }
            }

            return definitions;
        }
        private void FixDatabaseId(Persistence2.IValueStore store, bool hasDatabaseId, string storedId, string actualId)
        {
            if (hasDatabaseId && storedId != actualId)
            {
                refreshFactory.CreateRefreshable(store, storedId, actualId).Refresh();
            }
        }
        private bool IsAlreadyImported(string databaseId)
        {
            EventRunner.Optional<s4sy.IQueryResult> rawDefinition = documentStore.TryLoadRawDefinition(databaseId);
            // An id with no database entry is never treated as imported.
            if (rawDefinition.IsEmpty)
            {
                return false;
            }

            // The indexer is used here instead of TryGetValue, so an entry that lacks either flag
            // key throws.
            if (rawDefinition.Value.Flags["FocusCompatibilityV3_1_13"] == "true" && rawDefinition.Value.Flags[projectSettings.LicenseFileName] == "true")
            {
                return documentStore.ListDocuments(databaseId).HasValue;
            }

            return false;
        }
    }
    /// <summary>
    /// Checks whether a library file exists next to a given path.
    /// </summary>
    [Export]
    internal class DllExistenceChecker : IKeyChecker
    {
        private readonly System.IO.Abstractions.IFileSystem fileSystem;
        public DllExistenceChecker(System.IO.Abstractions.IFileSystem files)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(files, "fileSystem");
            fileSystem = files;
        }
        public bool DllExists(string path)
        {
            // The extension of the given path is replaced with dll, and that sibling file is the
            // one checked.
            string dllPath = fileSystem.Path.ChangeExtension(path, "dll");
            return fileSystem.File.Exists(dllPath);
        }
    }
    /// <summary>
    /// Reads the system definitions stored in a project.
    /// </summary>
    [Export]
    internal class SystemDefinitionReader : IItemCollector
    {
        private const string NullId = "null";
        public EventRunner.Optional<IRecordData> ReadSystemDefinition(Persistence2.IValueStore store, int index)
        {
            string databaseId = GetDatabaseId(store, index);
            // The string "null" is the default for a missing id key and marks an empty slot, not a
            // definition whose id is missing.
            if (databaseId == NullId)
            {
                return new EventRunner.Optional<IRecordData>(null);
            }

            string fileName = GetFileName(store, index);
            return new PluginFileBundle(GetData(store, index), fileName, databaseId);
        }
        private static byte[] GetData(Persistence2.IValueStore store, int index)
        {
            string key = string.Format("Enclosures.SystemDefinition[{0}].Data", index);
            // Missing data reads as an empty byte array and missing filenames as an empty string;
            // these fields are never null.
            return store.ReadValue(key, new byte[0]);
        }
        private static string GetFileName(Persistence2.IValueStore store, int index)
        {
            string key = string.Format("Enclosures.SystemDefinition[{0}].Filename", index);
            return store.GetValue(key, "");
        }
        private static string GetDatabaseId(Persistence2.IValueStore store, int index)
        {
            string key = string.Format("Enclosures.SystemDefinition[{0}].DatabaseId", index);
            return store.GetValue(key, NullId);
        }
    }
    /// <summary>
    /// Context exposing the local server key and the customization name and version.
    /// </summary>
    [Export]
    internal class ProductInfo : s4syno.IProductInfo
    {
        private string localServerKey;
        private string customizationName;
        private string customizationVersion;

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="settings">Application customization.</param>
        /// <param name="localServer">Local server which expose information.</param>
        public ProductInfo(IProjectSettings settings, s4sy.ILocalServer localServer)
        {
            // These values are read once when the object is created, so later changes in the
            // settings are not reflected here.
            LocalServerKey = localServer.ServiceKey;
            CustomizationName = settings.ProductName;
            CustomizationVersion = settings.ProductVersion;
        }

        public string LocalServerKey
        {
            get
            {
                return localServerKey;
            }
            private set
            {
                localServerKey = value;
            }
        }

        public string CustomizationName
        {
            get
            {
                return customizationName;
            }
            private set
            {
                customizationName = value;
            }
        }

        public string CustomizationVersion
        {
            get
            {
                return customizationVersion;
            }
            private set
            {
                customizationVersion = value;
            }
        }
    }
    [Export]
    internal class PluginCompatibilityProvider : IGroupNamer
    {
        #region Constants
        /// <summary>
        /// A COMPATIBLE value.
        /// </summary>
        private const string Compatible = "true";
        /// <summary>
        /// A NOT COMPATIBLE value.
        /// </summary>
        private const string NotCompatible = "false";
        /// <summary>
        /// Controller type value for line array controller.
        /// </summary>
        private const string LineArrayType = "Line array";
        /// <summary>
        /// Controller type value for Loudspeaker controller.
        /// </summary>
        private const string LoudspeakerType = "Loudspeaker";
        /// <summary>
        /// Controller type value for cluster controller.
        /// </summary>
        private const string ClusterType = "Cluster";
        #endregion

        #region Fields
        /// <summary>
        /// A plugin compability check.
        /// </summary>
        private readonly ITextMatcher pluginCompatibilityCheck;
        /// <summary>
        /// The compatibility property name.
        /// </summary>
        private readonly string pluginName;
        /// <summary>
        /// Names of the properties needed for the compatibility check.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<string> requiredKeys;
        /// <summary>
        /// All valid controller type values.
        /// </summary>
        private readonly string[] knownTypes = new string[] { LineArrayType, LoudspeakerType, ClusterType };

        /// <summary>
        /// A map of controller to a soundsource type value.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, LoopMode> typeModes = new System.Collections.Generic.Dictionary<string, LoopMode>()
          {
            { LineArrayType, LoopMode.Repeat },
            { LoudspeakerType, LoopMode.Once },
            { ClusterType, LoopMode.Hold }
          };

        # endregion

        #region Construction

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="compatibilityCheck">Plugin compability check.</param>
        /// <exception cref="ArgumentNullException">If any argument is null.</exception>
        public PluginCompatibilityProvider(ITextMatcher compatibilityCheck)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(compatibilityCheck, "pluginCompatibilityCheck");

            pluginCompatibilityCheck = compatibilityCheck;
            // This must match the key that SystemDefinitionImporter and SystemDefinitionEnumerator
            // read as the compatibility flag.
            pluginName = "FocusCompatibilityV3_1_13";

            requiredKeys = new List<string>
      {
        "soundSourceType",
        "hasExternals",
        "pluginMetadata"
      };
        }
        #endregion

        #region Interface methods

        /// <summary>
        /// Gets a string that represents the compatibility property name. The result of this operation is constant additionally, that is it always returns the same value.
        /// </summary>
        /// <value>The compatiblity property name.</value>
        public string PluginName
        {
            get
            {
                return pluginName;
            }
        }

        /// <summary>
        /// Gets the names of the properties which are needed to check for compatibility. The result of this operation is constant additionally, that is it always returns the same value.
        /// </summary>
        /// <value>The required property names.</value>
        public System.Collections.Generic.IEnumerable<string> RequiredKeys
        {
            get
            {
                return requiredKeys;
            }
        }

        public s4fs.ItemFlag CreateResult(System.Collections.Generic.IEnumerable<s4fs.ItemFlag> properties)
        {
            return new s4fs.ItemFlag(PluginName, this.GetCompatibilityValue(properties));
        }

        private string GetCompatibilityValue(System.Collections.Generic.IEnumerable<s4fs.ItemFlag> properties)
        {
            string soundSourceType = GetValue(properties, "soundSourceType");
            string hasExternals = GetValue(properties, "hasExternals");
            string pluginMetadata = GetValue(properties, "pluginMetadata");
            // Test 1
            if (this.IsUnknownType(soundSourceType))
            {
                return NotCompatible;
            }

            // Test 2
            if (IsClusterWithoutExternals(soundSourceType, hasExternals))
            {
                return NotCompatible;
            }

            // Test 3
            if (this.IsPluginIncompatible(pluginMetadata, typeModes[soundSourceType]))
            {
                return NotCompatible;
            }

            return Compatible;
        }

        private static string GetValue(System.Collections.Generic.IEnumerable<s4fs.ItemFlag> properties, string key)
        {
            // Single throws when a key is missing or appears more than once, so each required key
            // must appear exactly once.
            return System.Linq.Enumerable.Single(properties, (Func<s4fs.ItemFlag, bool>)((s4fs.ItemFlag property) => property.Key == key)).Value;
        }

        private bool IsUnknownType(string soundSourceType)
        {
            return !knownTypes.Contains(soundSourceType);
        }

        private static bool IsClusterWithoutExternals(string soundSourceType, string hasExternals)
        {
            return ClusterType == soundSourceType && hasExternals.ToLowerInvariant() != Compatible;
        }

        private bool IsPluginIncompatible(string pluginMetadata, LoopMode mode)
        {
            return !pluginCompatibilityCheck.ValidateMetadata(pluginMetadata, mode);
        }

        #endregion
    }
    internal class SystemDefinitionImportJob : IRunnable
    {
        #region Fields

        /// <summary>
        /// A system definition import.
        /// </summary>
        private readonly s4sy.IFileSet systemDefinitionImport;
        /// <summary>
        /// A file system.
        /// </summary>
        private readonly System.IO.Abstractions.IFileSystem fileSystem;
        /// <summary>
        /// Input directories.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<string> inputDirectories;
        /// <summary>
        /// A progress controller.
        /// </summary>
        private readonly IEventPairHandler<int> progressController;
        /// <summary>
        /// A progress goal.
        /// </summary>
        private readonly IEventPair<int> progressGoal;
        /// <summary>
        /// A gui framework.
        /// </summary>
        private readonly s4fgi.GuiFramework guiFramework;
        /// <summary>
        /// A message box factory.
        /// </summary>
        private readonly DialogService dialogService;
        /// <summary>
        /// A close splash if shown action.
        /// </summary>
        private readonly System.Action closeSplash;

        #endregion

        #region Construction

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="files">A file system.</param>
        /// <param name="directories">A list of directory paths.</param>
        /// <param name="importFactory">A system definition import.</param>
        /// <param name="controller">A progress controller.</param>
        /// <param name="goal">A progress goal.</param>
        /// <param name="gui">A gui framework.</param>
        /// <param name="messageBoxFactory">A message box factory.</param>
        /// <param name="closeSplashIfShown">A close splash if shown action.</param>
        /// <exception cref="ArgumentNullException">If any argument is null.</exception>
        public SystemDefinitionImportJob(System.IO.Abstractions.IFileSystem files, System.Collections.Generic.IEnumerable<string> directories, ITextSource importFactory, IEventPairHandler<int> controller, IEventPair<int> goal, s4fgi.GuiFramework gui, DialogService messageBoxFactory, System.Action closeSplashIfShown)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(files, "fileSystem");
            s4ut.ArgumentGuard.ThrowIfNullNamed(directories, "inputDirectories");
            s4ut.ArgumentGuard.ThrowIfNullNamed(importFactory, "systemDefinitionImportFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(controller, "progressController");
            s4ut.ArgumentGuard.ThrowIfNullNamed(goal, "progressGoal");
            s4ut.ArgumentGuard.ThrowIfNullNamed(gui, "guiFramework");
            s4ut.ArgumentGuard.ThrowIfNullNamed(messageBoxFactory, "messageBoxFactory");
            s4ut.ArgumentGuard.ThrowIfNullNamed(closeSplashIfShown, "closeSplashIfShown");
            fileSystem = files;
            inputDirectories = directories;
            progressController = controller;
            progressGoal = goal;
            guiFramework = gui;
            dialogService = messageBoxFactory;
            closeSplash = closeSplashIfShown;
            // The import is built in the constructor. TotalCount is set from FileCount before any
            // progress events are wired.
            systemDefinitionImport = importFactory.BuildText(inputDirectories);
            progressGoal.TotalCount = systemDefinitionImport.FileCount;
            systemDefinitionImport.FileProcessed += new Action<int>(this.OnProgress);
            systemDefinitionImport.ImportCompleted += new System.Action(this.OnImportFinished);
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Imports the system definitions and deletes the input directories.
        /// </summary>
        public void ExecuteImport()
        {
            // With nothing to import, the input directories are left in place.
            if (systemDefinitionImport.FileCount <= 0)
            {
                return;
            }

            using (System.Threading.Tasks.Task importTask = new System.Threading.Tasks.Task(this.RunImport))
            {
                importTask.Start();
                // The import runs on a worker task while progress is shown. Progress updates are
                // sent to the gui thread with Invoke, and the progress view is closed when the
                // import finishes.
                progressController.ShowProgress();
                // Wait blocks until the import completes, so the directories are deleted only
                // afterwards. Any exception from the import task surfaces here, and the
                // directories are then not deleted.
                importTask.Wait();
            }
            this.DeleteInputDirectories();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Deletes the input directories and reports the first failure.
        /// </summary>
        private void DeleteInputDirectories()
        {
            foreach (string dir in inputDirectories)
            {
                try
                {
                    fileSystem.Directory.Delete(dir, true);
                }
                catch (Exception ex)
                {
                    closeSplash();
                    MessageDialog dialog = dialogService.CreateMessageBox();
                    dialog.Text = string.Format(BRASATRA.Focus.Strings.WarningCleanInitialSearchDirectory, dir, ex.Message);
                    dialog.Caption = MainForm.ProductTitle;
                    dialog.Buttons = MessageButtons.Ok;
                    dialog.Icon = MessageIcon.Warning;
                    dialog.Show();
                    // Deletion stops at the first failure, so the remaining directories are left
                    // in place and only one warning is shown.
                    return;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Completes the progress on the gui thread when the import has finished.
        /// </summary>
        private void OnImportFinished()
        {
            guiFramework.Invoke(this.CompleteProgress);
        }

        /// <summary>
        /// Updates the progress on the gui thread.
        /// </summary>
        /// <param name="progress">A progress value.</param>
        private void OnProgress(int progress)
        {
            guiFramework.Invoke(() => progressGoal.CompletedCount = progress);
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Runs the import.
        /// </summary>
        private void RunImport()
        {
            systemDefinitionImport.ImportFiles();
        }

        /// <summary>
        /// Complete progress.
        /// </summary>
        private void CompleteProgress()
        {
            progressController.CloseProgress();
        }
        #endregion
    }
}
