/*
 * Keeps the ordered list of sound source items in a project, with their groups and a default
 * height limit, and loads and saves them through a key-value store under a caller-given prefix.
 * Items enter through InsertItem, which enforces a count limit, makes labels and identifiers
 * unique, hooks the item's events and raises list and refresh events. Box arrays also get a
 * scanner and session, held in a dictionary keyed by the array's Store. Load first empties
 * everything, then admits only sources whose raw definition carries two flags set to true, and
 * Save writes each distinct definition once as an enclosure. The Configure overloads must run
 * before loading or adding, because the creator, model builder, query factory, record reader,
 * dialog service and handle factory they set are used there.
 */
using Licensing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using Persistence2;
using s3;

namespace Licensing {
    internal class SoundArray : IProjectController, Persistence2.IPersistable
    {
        #region private members

        /// <summary>
        /// Cached on first read by AssemblyVersion and shared by all instances.
        /// </summary>
        private static Version assemblyVersion;
        /// <summary>
        /// Upper bound on the item count, checked in InsertItem; read once from
        /// applicationCustomization in the constructor.
        /// </summary>
        private readonly int maxSourceCount;
        /// <summary>
        /// Passed only to TryCreateSoundSource when items are created.
        /// </summary>
        private readonly IValueHolder3 boxHighlighting;
        private readonly List<ISoundSourceItem> soundSources;
        /// <summary>
        /// One entry per box array in the list, keyed by the array's Store: Item1 is the scanner
        /// built by queryFactory, Item2 the session. TryAddArray adds entries and Remove drops and
        /// disposes them.
        /// </summary>
        private readonly Dictionary<EventRunner.ObjectId, Tuple<IScanner, IProjectSession>> adapters = new Dictionary<EventRunner.ObjectId, Tuple<IScanner, IProjectSession>>();
        private readonly List<GuidGroup> soundSourceGroups;
        private readonly IDocumentStore documentStore;
        private readonly IProjectSettings applicationCustomization;
        /// <summary>
        /// Fallback limits used by GetMode when an item's own layer is not active; persisted as
        /// DefaultHeightLimit.
        /// </summary>
        private readonly ScaleLimits defaultHeightLimit;
        private IRecordReader recordReader;
        private IModelBuilder modelBuilder;
        private s4gi.MessageBoxFactoryBase dialogService;
        private IMetrics calcSettings;
        /// <summary>
        /// Replaced by ApplyStyle; handed to the creator for every new item together with
        /// referenceInput and globalNetwork.
        /// </summary>
        private s4sin.SignalBuffer soundSourceInput;
        private s4sin.SignalBuffer referenceInput;
        private GlobalNetwork globalNetwork;
        private bool isDirty;
        /// <summary>
        /// Starts true and is set false by Load when any stored source is not admitted; IsEditing
        /// returns it.
        /// </summary>
        private bool allSourcesLoaded = true;

        private bool wasUpgraded;
        /// <summary>
        /// Air state last passed to Move. AttachItem hands it to each new ExternalSourceAdapter, so
        /// an item added later still gets the current values.
        /// </summary>
        private double temperature;
        private double humidity;
        private double pressure;
        private ISoundSourceCreator soundSourceCreator;
        private IQueryFactory queryFactory;
        private IHandleFactoryE handleFactory;
        private IObservableSeries<IPanelModel> focusAreas;
        private IWorkItemSource workItemSource;
        private IPluginRegistry pluginRegistry;

        #endregion

        #region public methods

        public SoundArray(IMetrics calcSettings, s4sin.SignalBuffer soundSourceInput, s4sin.SignalBuffer referenceInput, GlobalNetwork globalNetwork, IValueHolder3 boxHighlighting, IDocumentStore documentStore, IProjectSettings applicationCustomization)
        {
            // The list starts empty and the default height limit starts active.
            Validation.ArgumentGuard.ThrowIfNullNamed(calcSettings, "calcSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSourceInput, "soundSourceInput");
            Validation.ArgumentGuard.ThrowIfNullNamed(referenceInput, "referenceInput");
            Validation.ArgumentGuard.ThrowIfNullNamed(globalNetwork, "globalNetwork");
            Validation.ArgumentGuard.ThrowIfNullNamed(boxHighlighting, "boxHighlighting");
            Validation.ArgumentGuard.ThrowIfNullNamed(applicationCustomization, "applicationCustomization");

            this.boxHighlighting = boxHighlighting;
            this.globalNetwork = globalNetwork;
            this.soundSourceInput = soundSourceInput;
            this.referenceInput = referenceInput;
            this.calcSettings = calcSettings;
            this.documentStore = documentStore;
            this.applicationCustomization = applicationCustomization;
            maxSourceCount = applicationCustomization.MaxLicenseAgeDays;
            soundSources = new List<ISoundSourceItem>();
            soundSourceGroups = new List<GuidGroup>();
            defaultHeightLimit = new ScaleLimits
                       {
                           IsActive = true
                       };
        }

        #endregion

        #region public properties

        private static Version AssemblyVersion
        {
            // The first call reads the executing assembly's version and later calls return the
            // cached value.
            get { return assemblyVersion ?? (assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version); }
        }

        public int Count
        {
            get { return soundSources.Count; }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // Setting the same value again does nothing, so Commit runs only when the flag
                // actually changes.
                if (isDirty == value)
                {
                    return;
                }

                isDirty = value;

                // Any change, to true or to false, refreshes every item.
                Commit();
            }
        }

        public List<ISoundSourceItem> Items
        {
            get { return soundSources; }
        }

        public List<GuidGroup> Layers
        {
            get { return soundSourceGroups; }
        }

        /// <summary>
        /// Only tells whether the list is non-empty; InsertItem and Remove compare it before and
        /// after to decide whether to raise Refreshed.
        /// </summary>
        public bool IsLoaded
        {
            get { return Items.Count > 0; }
        }

        public ScaleLimits Mode
        {
            get { return defaultHeightLimit; }
        }

        #endregion

        #region public events

        public event ItemEventHandler ItemAdded;

        public event EventHandler Refreshed;

        public event ItemDataHandler ItemRemoved;

        public event Action<object, ProjectChangeNotice> ItemChanged;

        public event Action<object, ProjectStageChangeArgs> ItemDataChanged;

        public event EventHandler Closed;

        #endregion

        #region public functions

        /// <summary>
        /// Merges every item's path into the first item's path and returns the bounding rectangle,
        /// or RectangleF.Empty when the list is empty.
        /// </summary>
        public RectangleF GetBounds()
        {
            GraphicsPath path = null;
            foreach(var item in soundSources)
            {
                if(path == null)
                {
                    path = item.BuildPath();
                    continue;
                }
                path.AddPath(item.BuildPath(), false);
            }

            return path != null ? path.GetBounds() : RectangleF.Empty;
        }

        /// <summary>
        /// Appends the item at the end and returns whether it was added. Plain items go through
        /// TryAddSource; box arrays go through TryAddArray with the given session or, when none is
        /// given, a new one from modelBuilder.
        /// </summary>
        public bool Contains(ISoundSourceItem item, IProjectSession session = null)
        {
            if (!(item is BoxArrayModel))
            {
                return TryAddSource(item, Items.Count);
            }
            if(session == null)
            {
                session = modelBuilder.CreateSession(item as BoxArrayModel);
            }

            return TryAddArray(item as BoxArrayModel, session, Items.Count);
        }

        public void Clear()
        {
            // Orders the list in place using SoundSourceBase.Compare.
            soundSources.Sort(SoundSourceBase.Compare);
        }

        public ISoundSourceItem FindItem(Guid id)
        {
            // Returns the first item with the given identifier, or null.
            return Items.FirstOrDefault(item => item.Identifier.Equals(id));
        }

        public void Move(double newTemperature, double newHumidity, double newPressure)
        {
            // Returns early when temperature and humidity are unchanged. Otherwise it stores all
            // three values and pushes them, with a sound speed computed from the temperature, to
            // every ExternalSourceAdapter in the list.
            if (temperature == newTemperature && humidity == newHumidity)
            {
                return;
            }

            temperature = newTemperature;
            humidity = newHumidity;
            pressure = newPressure;
            foreach (var adapter in soundSources.OfType<ExternalSourceAdapter>())
            {
                adapter.SetAirProperties(newTemperature, newHumidity, newPressure, AirMedium.ComputeSoundSpeed((temperature)));
            }
        }

        public void Commit()
        {
            // Calls Refresh on each item in list order.
            for(int i = 0; i < Count; i ++)
            {
                Items[i].Refresh();
            }
        }

        public void ApplyStyle(s4sin.SignalBuffer sourceSettings, s4sin.SignalBuffer referenceSettings, GlobalNetwork network)
        {
            // Replaces the input settings and network, then empties the project: all items,
            // groups, the default limit, the remaining adapters and the document store.
            soundSourceInput = sourceSettings;
            referenceInput = referenceSettings;
            globalNetwork = network;
            // Walks backwards so that removing index i never shifts an index not yet visited.
            for (var i = soundSources.Count - 1; i >= 0; i--)
            {
                Remove(soundSources[i]);
            }

            soundSourceGroups.Clear();
            Mode.Reset();

            if (adapters.Any())
            {
                // Remove already disposed the scanners of arrays it removed; this disposes any
                // entry still left before the dictionary is cleared.
                foreach (var entry in adapters)
                {
                    entry.Value.Item1.Dispose();
                }
            }

            adapters.Clear();

            documentStore.Reset();
        }

        /// <summary>
        /// Builds an item from media and then restores its state from the store under prefix. A
        /// stored SoundSourceType of 4 selects TryCreateSource; any other value, or a missing one
        /// read as 0, selects TryCreateSoundSource, which also receives boxHighlighting. Returns
        /// null when creation fails.
        /// </summary>
        public ISoundSourceItem FindItem(Persistence2.IValueStore store, IMediaInfo media, string prefix, IMetrics metrics, out bool success){
            ISoundSourceItem item;
            if(store.GetValue(prefix + ".SoundSourceType", 0) == 4)
            {
                item = soundSourceCreator.TryCreateSource(media, metrics, soundSourceInput, referenceInput, globalNetwork, out success);
            }
            else
            {
                item = soundSourceCreator.TryCreateSoundSource(media, metrics, soundSourceInput, referenceInput, globalNetwork, boxHighlighting, out success);
            }

            if(!success)
            {
                return null;
            }

            item.ReadState(store, prefix);
            return item;
        }

        public ISoundSourceItem FindItem(IMediaInfo media, IMetrics metrics, out bool success)
        {
            // Creates without reading stored state, always through TryCreateSoundSource.
            return soundSourceCreator.TryCreateSoundSource(media, metrics, soundSourceInput, referenceInput, globalNetwork, boxHighlighting, out success);
        }

        public ISoundSourceItem FindItemOrCreate(IMediaInfo media, IMetrics metrics, out bool success)
        {
            // Creates through TryCreateSource, the path the store-reading FindItem takes for
            // SoundSourceType 4.
            return soundSourceCreator.TryCreateSource(media, metrics, soundSourceInput, referenceInput, globalNetwork, out success);
        }

        public void Load(Persistence2.IValueStore store, string prefix)
        {
            // Calling ApplyStyle with the current settings empties the list, groups, limit,
            // adapters and document store before reading.
            ApplyStyle(soundSourceInput, referenceInput, globalNetwork);
            var count = store.GetValue(string.Format("{0}.{1}", prefix, "Count"), 0);
            allSourcesLoaded = true;
            wasUpgraded = false;
            for(var i = 0; i < count; i ++)
            {
                // Keys for source i follow prefix.SoundSource[i]; with prefix "P" and i = 2 the id
                // key is P.SoundSource[2].SystemDefinitionDatabaseId.
                var sourcePrefix = string.Format("{0}.{1}[{2}]", prefix, "SoundSource", i);
                var text = string.Format("{0}.{1}", sourcePrefix, "SystemDefinitionDatabaseId");
                string databaseId = store.GetValue(text, "");
                // An empty id marks the older layout. The id is recovered from the enclosure whose
                // checksum matches, and WasUpgraded becomes true.
                if(string.IsNullOrEmpty(databaseId))
                {
                    wasUpgraded = true;
                    databaseId = GetDatabaseIdFromEnclosure(store, prefix, i);
                }

                var loaded = false;
                var definition = documentStore.TryLoadRawDefinition(databaseId);
                if(definition.HasValue)
                {
                    var result = definition.Value;
                    // Both flags must be the string "true": the compatibility flag and the one
                    // named by the configured license file name. Otherwise the source is skipped
                    // and counted as not loaded.
                    if(result.Flags["FocusCompatibilityV3_1_13"] == "true" && result.Flags[applicationCustomization.LicenseFileName] == "true")
                    {
                        loaded = LoadSoundSource(store, prefix, databaseId, i);
                    }
                }

                if(!loaded)
                {
                    allSourcesLoaded = false;
                }
            }

            // One dialog covers all refused sources, shown after the loop rather than once per
            // source.
            if(!allSourcesLoaded)
            {
                ShowNotLicensedMessage();
            }

            count = store.GetValue(string.Format("{0}.{1}", prefix, "SoundSourceGroups.Count"), 0);
            for(var j = 0; j < count; j ++)
            {
                var group = new GuidGroup();
                group.Load(store, prefix + ".SoundSourceGroups[" + j + "]");
                soundSourceGroups.Add(group);
            }

            // The stored limit may be inactive, but it is forced active after reading.
            Mode.ReadState(store, prefix + ".DefaultHeightLimit");
            Mode.IsActive = true;
        }

        public void Link(ISoundSourceItem oldItem, ISoundSourceItem newItem)
        {
            // Replaces oldItem with newItem at the same index, carrying over the label and
            // identifier; does nothing if oldItem is not in the list.
            var index = Items.IndexOf(oldItem);
            if(index < 0)
            {
                return;
            }

            // Runs before Remove, so GetUniqueLabel still sees the old item's label as taken. A
            // selected old item "A" and a new item also labelled "A" leave the new one as "A 1" if
            // no "A 1" exists.
            TransferLabel(oldItem, newItem);
            // The identifier is copied before insertion. The old item is removed by then, so
            // AttachItem finds no duplicate and keeps it.
            CopyIdentifier(oldItem, newItem);
            Remove(oldItem);
            if(newItem is BoxArrayModel)
            {
                var array = newItem as BoxArrayModel;
                TryAddArray(array, OpenSession(array), index);
                return;
            }
            
            TryAddSource(newItem, index);
        }

        public void Link(ISoundSourceItem oldItem, IProjectSession session)
        {
            // Same replacement for an array already opened in a session. session.Tag must be a
            // BoxArrayModel, or the cast throws.
            var index = Items.IndexOf(oldItem);
            if(index < 0)
            {
                return;
            }

            var array = (BoxArrayModel) session.Tag;
            TransferLabel(oldItem, array);
            CopyIdentifier(oldItem, array);
            Remove(oldItem);
            TryAddArray(array, session, index);
        }

        public IProjectSession OpenSession(BoxArrayModel array)
        {
            return modelBuilder.CreateSession(array);
        }

        public void Remove(ISoundSourceItem item)
        {
            // Captured before removal to detect the list becoming empty.
            var wasLoaded = IsLoaded;
            // Does nothing for an item not in the list. Otherwise it unhooks the four handlers
            // AttachItem added, disposes and drops an array's adapter, raises ItemAdded with added
            // = false, and raises Refreshed if the list became empty. The item is disposed only
            // after these events.
            if(!soundSources.Remove(item))
            {
                return;
            }

            item.Changed3 -= OnItemChanged;
            item.Changed2 -= OnItemDataChanged;
            item.Updated -= OnItemUpdated;
            item.Moved -= OnItemMoved;
            
            if(item is BoxArrayModel)
            {
                var key = ((BoxArrayModel)item).Store;
                var adapter = adapters[key];
                var scanner = adapter.Item1;
                adapters.Remove(key);
                scanner.Dispose();
            }
            
            OnItemListChanged(false, item);
            if(wasLoaded != IsLoaded)
            {
                OnRefreshed();
            }

            item.Dispose();
        }

        public void Save(Persistence2.IValueStore store, string prefix)
        {
            store.SetValue(prefix + ".Count", Count);
            // Checksums already written. A definition shared by several items is stored once, and
            // its enclosure index is its position here, so items with checksums X, X and Y give
            // enclosures 0 and 1.
            var writtenChecksums = new List<string>();
            for(var i = 0; i < Count; i ++)
            {
                var media = Items[i].Owner.Source;
                var checksum = media.Checksum;
                if(!writtenChecksums.Contains(checksum))
                {
                    var enclosureIndex = writtenChecksums.Count;
                    // Enclosure keys are not placed under prefix; they are written at the top
                    // level of the store.
                    store.SetValue(string.Format("Enclosures.SystemDefinition[{0}].Filesize", enclosureIndex), media.Data.Length);
                    store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].Filename", Path.GetFileName(media.FilePath));
                    store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].DatabaseId", media.Checksum);
                    store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].Data", media.Data);
                    var librarySystem = Items[i].Owner as LibrarySystemItem;
                    // Installation data and extra library files are written only when the store
                    // already holds an "TELVETIXFocusVersion" entry and the system comes from a
                    // library.
                    if(librarySystem != null && !string.IsNullOrEmpty(store.GetValue("TELVETIXFocusVersion", "")))
                    {
                        var bytes = librarySystem.Library.GetInstallationData();
                        store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].InstallationData", bytes);
                        var files = librarySystem.Library.GetFiles();
                        // The main definition file is already stored as Data, so it is left out of
                        // the additional files.
                        files.Remove(Path.GetFileName(media.FilePath));
                        if(files.Count > 0)
                        {
                            var fileIndex = 0;
                            var cachePath = new BundleCache().GetBundleCachePath(media);
                            for(var j = 0; j < files.Count; j++)
                            {
                                // A file that cannot be read is skipped. fileIndex advances only
                                // after both values are written, so stored indices stay contiguous
                                // and AdditionalFileCount matches them.
                                try
                                {
                                    var baseDllName = Path.ChangeExtension(Path.GetFileName(media.FilePath), ".dll");

                                    var fileName = files[j];
                                    // A file named like the definition but ending in .dll is
                                    // stored as __BASENAME__.dll; for definition "sys.abc", the
                                    // file "sys.dll" is stored that way.
                                    if(baseDllName.Equals(files[j]))
                                    {
                                        fileName = "__BASENAME__.dll";
                                    }

                                    store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].AdditionalFile[{fileIndex}].Filename", fileName);
                                    store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].AdditionalFile[{fileIndex}].Data", File.ReadAllBytes(String.Format("{0}{1}{2}", cachePath, Path.DirectorySeparatorChar, files[j])));
                                    fileIndex++;
                                }
                                catch
                                {
                                }
                            }

                            store.SetValue($"Enclosures.SystemDefinition[{enclosureIndex}].AdditionalFileCount", fileIndex);
                        }
                    }

                    writtenChecksums.Add(checksum);
                }

                // Item state goes under prefix.SoundSource[i] and, for arrays, the session goes
                // under prefix.SubArrayConfigurations[i]; LoadSoundSource reads back the same
                // keys.
                Items[i].WriteState(store, prefix + ".SoundSource[" + i + "]");
                if(Items[i] is BoxArrayModel)
                {
                    adapters[Items[i].Store].Item2.Save(store, prefix + ".SubArrayConfigurations[" + i + "]");
                }
            }

            // Written after the loop, when the number of distinct definitions is known.
            store.SetValue("Enclosures.SystemDefinitionCount", writtenChecksums.Count);
            store.SetValue(prefix + ".SoundSourceGroups.Count", soundSourceGroups.Count);
            for(var i = 0; i < soundSourceGroups.Count; i ++)
            {
                soundSourceGroups[i].Save(store, prefix + ".SoundSourceGroups[" + i + "]");
            }

            Mode.WriteState(store, prefix + ".DefaultHeightLimit");
        }

        public ScaleLimits GetMode(ISoundSourceItem item)
        {
            // An item's own layer wins when active; a null item or an inactive layer falls back to
            // Mode.
            return item != null && item.Layer.IsActive ? item.Layer : Mode;
        }

        public IScanner GetState(EventRunner.ObjectId key)
        {
            // The dictionary indexer throws KeyNotFoundException when no array with that key is in
            // the list.
            return adapters[key].Item1;
        }

        public void SetScope(IMetrics metrics)
        {
            calcSettings = metrics;
        }

        public double GetZoom()
        {
            // Largest GetLength among items, ignoring NaN. Because result starts at 0, the answer
            // is never below 0: lengths 3, NaN and 5 give 5, and an empty list gives 0.
            double result = 0d;
            foreach(var item in Items)
            {
                var length = item.GetLength();
                if (double.IsNaN(length)) continue;
                if(double.IsNaN(result) || length > result)
                {
                    result = length;
                }
            }

            return result;
        }

        public void Configure(ISoundSourceCreator creator)
        {
            // Each Configure overload only stores a dependency; the methods that use it later rely
            // on it being set.
            soundSourceCreator = creator;
        }

        public void Configure(s4gi.MessageBoxFactoryBase service)
        {
            dialogService = service;
        }

        public void Configure(IQueryFactory factory)
        {
            queryFactory = factory;
        }

        public void Configure(IModelBuilder builder)
        {
            modelBuilder = builder;
        }

        public void Configure(IRecordReader reader)
        {
            recordReader = reader;
        }

        public void Configure(IHandleFactoryE factory)
        {
            handleFactory = factory;
        }

        public void Configure(IObservableSeries<IPanelModel> areas)
        {
            focusAreas = areas;
        }

        public void Configure(IPluginRegistry registry)
        {
            pluginRegistry = registry;
        }

        public void Configure(IWorkItemSource source)
        {
            workItemSource = source;
        }

        /// <summary>
        /// True when the last Load read a project of the older layout, in which a system had no database id and it was
        /// recovered from the system's embedded definition; saving writes the id.
        /// </summary>
        public bool WasUpgraded
        {
            get { return wasUpgraded; }
        }

        public bool IsEditing
        {
            get
            {
                // Returns whether the last Load admitted every stored source; true before any
                // Load.
                return allSourcesLoaded;
            }
        }

        public EditorBase GetTarget(ISoundSourceItem item)
        {
            // Finds the adapter whose session is tagged with item. SingleOrDefault throws if two
            // sessions share the tag, and a missing one raises InvalidOperationException naming
            // the item's label.
            var adapter = adapters.Values.SingleOrDefault(entry => entry.Item2.Tag == item);
            if(adapter == null)
            {
                throw new InvalidOperationException($"Missing adapter for {item.Label}");
            }

            return adapter.Item2;
        }

        #endregion

        #region private methods

        private bool LoadSoundSource(Persistence2.IValueStore store, string prefix, string databaseId, int index)
        {
            // Returns true only when the media for databaseId exists, the item is created and the
            // list accepts it.
            var media = documentStore.ListDocuments(databaseId);
            var result = false;
            if(media.HasValue)
            {
                var success = false;
                var item = FindItem(store, media.Value, string.Format("{0}.{1}[{2}]", prefix, "SoundSource", index), calcSettings, out success);
                if(success)
                {
                    if(item is BoxArrayModel)
                    {
                        // For arrays, a fresh session is filled from SubArrayConfigurations[index]
                        // before insertion, so the adapter is built from the loaded configuration.
                        var session = modelBuilder.CreateSession(item as BoxArrayModel);
                        session.Load(store, string.Format("{0}.{1}[{2}]", prefix, "SubArrayConfigurations", index));
                        result = Contains(item, session);
                    }
                    else
                    {
                        result = Contains(item, null);
                    }
                }
            }

            return result;
        }

        private ISoundSourceItem FindByLabel(string label)
        {
            // Returns null for an empty list; otherwise the first item whose label matches
            // exactly.
            return soundSources != null && soundSources.Count != 0 ? soundSources.FirstOrDefault(item => item.Label == label) : null;
        }

        private string GetDatabaseIdFromEnclosure(Persistence2.IValueStore store, string prefix, int index)
        {
            // Reads the source's SystemDefinitionInfoMD5, finds the enclosure with that MD5, reads
            // its definition and takes the id of the record built from it. Returns an empty string
            // when no enclosure matches.
            var sourceKey = string.Format("{0}.SoundSource[{1}]", prefix, index);
            var checksumKey = string.Format("{0}.SystemDefinitionInfoMD5", sourceKey);
            var checksum = store.GetValue(checksumKey, string.Empty);
            var enclosureIndex = FindEnclosureIndex(store, checksum);
            if(!enclosureIndex.HasValue)
            {
                return string.Empty;
            }

            var media = documentStore.ReadSystemDefinition(store, enclosureIndex.Value);
            var record = recordReader.CreateItem(media);
            return record.Id;
        }

        private static int? FindEnclosureIndex(Persistence2.IValueStore store, string checksum)
        {
            // Linear scan over Enclosures.SystemDefinition[i].MD5; returns the first matching
            // index or null.
            var count = store.GetValue("Enclosures.SystemDefinitionCount", 0);
            for(var i = 0; i < count; i ++)
            {
                var storedChecksum = store.GetValue(string.Format("Enclosures.SystemDefinition[{0}].MD5", i), "");
                if(checksum == storedChecksum)
                {
                    return i;
                }
            }

            return null;
        }

        private static void CopyIdentifier(ISoundSourceItem source, ISoundSourceItem target)
        {
            target.Identifier = source.Identifier;
        }

        private bool InsertItem(ISoundSourceItem item, int index, System.Action onInserted)
        {
            var result = false;
            var wasLoaded = IsLoaded;
            // A null item is not added and result stays false.
            if(item != null)
            {
                // At the limit the item is refused and OnSourceLimitReached informs listeners;
                // with a limit of 10 and 10 items present, an 11th is refused.
                if(Items.Count >= maxSourceCount)
                {
                    OnSourceLimitReached();
                }
                else
                {
                    // AttachItem runs before the insert, so the unique-label and
                    // duplicate-identifier checks compare against the other items only.
                    AttachItem(item);
                    soundSources.Insert(index, item);
                    // onInserted runs before ItemAdded is raised, so for arrays the adapter
                    // already exists when listeners react.
                    onInserted();
                    OnItemListChanged(true, item);
                    result = true;
                }
            }

            // Refreshed fires when the list goes from empty to non-empty.
            if(wasLoaded != IsLoaded)
            {
                OnRefreshed();
            }

            return result;
        }

        internal bool TryAddSource(ISoundSourceItem item, int index)
        {
            // Plain items need no extra step after insertion.
            return InsertItem(item, index, Validation.Discard.Ignore);
        }
        
        private bool TryAddArray(BoxArrayModel array, IProjectSession session, int index)
        {
            return InsertItem(array, index, delegate
            {
                // The scanner is built from the session, and both are stored under the array's
                // Store, which Remove, Save and GetState use to find them.
                var scanner = queryFactory.CreateViewModel(session);
                adapters.Add(array.Store, new Tuple<IScanner, IProjectSession>(scanner, session));
            });
        }

        private void ShowNotLicensedMessage()
        {
            // Builds a critical message box with an OK button, its text formatted with the
            // configured product name; dialogService must be configured first.
            var dialog = dialogService.CreateMessageBox();
            dialog.Buttons = MessageButtons.Ok;
            dialog.Icon = MessageIcon.Critical;
            dialog.Caption = BRASATRA.Focus.Strings.SoundSourcesNotLicensedMessageBoxCaption;
            dialog.Text = string.Format(BRASATRA.Focus.Strings.SoundSourcesNotLicensedMessageBoxText, applicationCustomization.ProductName);
            dialog.Show();
        }

        private string GetUniqueLabel(ISoundSourceItem item)
        {
            var suffix = 0;
            string label;
            // Tries the item's own label, then "label 1", "label 2" and so on until no item in the
            // list has it; with "Sub" and "Sub 1" taken, it returns "Sub 2".
            do
            {
                label = suffix == 0 ? item.Label : $"{item.Label} {suffix}";
                suffix++;
            }
            while(FindByLabel(label) != null);
            return label;
        }

        private void TransferLabel(ISoundSourceItem source, ISoundSourceItem target)
        {
            // A selected source makes the target keep its own label, made unique; otherwise the
            // target simply takes the source's label.
            if (source.IsSelected)
            {
                target.Label = GetUniqueLabel(target);
            }
            else
            {
                target.Label = source.Label;
            }
        }

        private void AttachItem(ISoundSourceItem item)
        {
            // Only selected items are relabelled; other items may share a label with an existing
            // item.
            if(item.IsSelected)
            {
                var text = GetUniqueLabel(item);
                if(text != item.Label)
                {
                    item.Label = text;
                }
            }

            // An identifier already used by an item in the list is reset to default(Guid) rather
            // than kept twice.
            if(FindItem(item.Identifier) != null)
            {
                item.Identifier = default(Guid);
            }

            item.Refresh();
            item.Changed3 += OnItemChanged;
            item.Moved += OnItemMoved;
            item.Changed2 += OnItemDataChanged;
            item.Updated += OnItemUpdated;
            // External sources get the current air properties at once, since Move only reaches
            // items already in the list.
            if(item is ExternalSourceAdapter)
            {
                var adapter = item as ExternalSourceAdapter;
                var interval = s3.AirMedium.ComputeSoundSpeed(temperature);
                adapter.SetAirProperties(temperature, humidity, pressure, interval);
            }
        }

        private void OnItemUpdated(object sender, EventArgs args)
        {
            // An item's Updated event is forwarded as Closed, keeping the original sender.
            if (Closed != null)
            {
                Closed(sender, args);
            }
        }

        private void OnRefreshed()
        {
            if (Refreshed != null)
            {
                Refreshed(this, new EventArgs());
            }
        }

        private void OnItemDataChanged(object sender, ProjectStageChangeArgs args)
        {
            if (ItemDataChanged != null)
            {
                ItemDataChanged(sender, args);
            }
        }

        private void OnItemMoved(object sender, ZoneChangeEventArgs args)
        {
            // Each check may append a FilterCondition to args.position; they run in order: height
            // limits, focus areas, client version.
            CheckHeightLimits(args);
            CheckFocusAreas(args);
            CheckClientVersion(args);
        }

        private void CheckHeightLimits(ZoneChangeEventArgs args)
        {
            var limits = GetMode(args.partOfLineArraySuspensionCoverageArea);
            if(limits.IsActive)
            {
                // The lower limit is compared with the origin Y and the upper limit with the top
                // corner Y; with a lower limit of 2 and an origin Y of 1.5, BelowLowerLimit is
                // added.
                var geometry = SystemGeometry.GetBounds(args.partOfLineArraySuspensionCoverageArea, 0.0, 0.0);
                if(limits.LowerLimitEnabled && geometry.Origin.Y < limits.LowerLimit)
                {
                    args.position.Add(new FilterCondition(Slot.BelowLowerLimit, "", "", limits.LowerLimit));
                }

                if(limits.UpperLimitEnabled && geometry.TopCorner.Y > limits.UpperLimit)
                {
                    args.position.Add(new FilterCondition(Slot.AboveUpperLimit, "", "", limits.UpperLimit));
                }
            }
        }

        private void CheckFocusAreas(ZoneChangeEventArgs args)
        {
            // Focus area conditions are only added while the project is marked dirty.
            if (!IsDirty) return;
            var focusArea = focusAreas.Items.FirstOrDefault(area => area.Tag == args.partOfLineArraySuspensionCoverageArea.Tag);
            if(focusArea != null)
            {
                // The handle is disposed right after IsAudible is read; only that flag is used.
                var handle = handleFactory.CreateForSlope(focusArea);
                var isAudible = handle.IsAudible;
                handle.Dispose();
                if(isAudible)
                {
                    args.position.Add(new FilterCondition(Slot.FilterInStandardMode, "", 0.0, ""));
                }
            }
        }

        private static void CheckClientVersion(ZoneChangeEventArgs args)
        {
            // Only library systems carry a recommended client version.
            var librarySystem = args.partOfLineArraySuspensionCoverageArea.Owner as LibrarySystemItem;
            if(librarySystem == null)
            {
                return;
            }

            // A condition is added when the library recommends a version newer than the running
            // assembly.
            if(librarySystem.Library.GetRecommendedClientVersion("Focus2").CompareTo(AssemblyVersion) > 0)
            {
                args.position.Add(new FilterCondition(Slot.NewerVersionRecommended, "", 0.0, ""));
            }
        }

        private void OnItemChanged(object sender, ProjectChangeNotice notice)
        {
            if (ItemChanged != null)
            {
                ItemChanged(sender, notice);
            }
        }

        private void OnItemListChanged(bool added, ISoundSourceItem item)
        {
            // Raised as ItemAdded for both insertions and removals; the TargetState flag tells
            // which.
            if (ItemAdded != null)
            {
                ItemAdded(this, new TargetState(added, item));
            }
        }

        private void OnSourceLimitReached()
        {
            // The reached limit is reported through the ItemRemoved event, carrying
            // maxSourceCount.
            if (ItemRemoved != null)
            {
                ItemRemoved(this, new IndexHolder(maxSourceCount));
            }
        }
        #endregion
    }
}
