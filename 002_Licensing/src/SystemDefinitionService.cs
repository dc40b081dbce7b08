namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using S4.Core;
    using Persistence2;
    using S4.Core.Data.Objects;
    using s4sy;
    using BRASATRA.Focus.Model;
    using global::Geometry;

    /// <summary>
    /// Wraps functionality of the S4 Business Logic Layer that is objected to
    /// the querying of the selected/current project and it's offspring.
    /// </summary>
    internal class SystemDefinitionService : IDocumentStore
    {
        internal SystemDefinitionService(IStandardQueryFactory queryObjectFactory, ILocalServer localServer, IScopeHandle sdiFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(queryObjectFactory, nameof(queryObjectFactory));
            ArgumentGuard.ThrowIfNullNamed(localServer, nameof(localServer));
            ArgumentGuard.ThrowIfNullNamed(sdiFactory, nameof(sdiFactory));

            sharedQueryFactory = queryObjectFactory;
            sharedLocalServer = localServer;
            scopeHandle = sdiFactory;
        }

        /// <summary>
        /// Process-wide instance; nothing in this class assigns it, so callers must set it before
        /// use.
        /// </summary>
        [Obsolete("TODO: remove static access in favor of DI to reduce coupling.")]
        public static IDocumentStore Current
        {
            get
            {
                return current;
            }

            set
            {
                current = value;
            }
        }

        /// <summary>
        /// Uses the static query factory and local server, which are set only by the constructor;
        /// reading this before any instance exists fails.
        /// </summary>
        public static bool HasSystemDefinitions => QueryHasSystemDefinitions();

        /// <summary>
        /// Returns a SystemDefinition entity represented by a <see cref="byte"/> array.
        /// </summary>
        /// <param name="data">
        /// <see cref="byte"/> array that represents a SystemDefinition.
        /// </param>
        /// <param name="fileName">
        /// The file name of the SystemDefinition.
        /// </param>
        /// <returns>
        /// SystemDefinition entity that represents the given <see cref="byte"/> array.
        /// </returns>
        public IMediaInfo LoadDocument(byte[] data, string fileName)
        {
            // Always passes null as the third argument.
            return LibraryLoader.LoadFromBytes(data, fileName, null);
        }

        /// <summary>
        /// Returns the plugin scope that was created for the given item.
        /// </summary>
        /// <returns>
        /// The plugin scope associated with the given item.
        /// </returns>
        public IPluginScope CreateState(IGraphicItem item)
        {
            // Throws KeyNotFoundException for an item not created by GetOrCreateLibraryItem since
            // the last Reset.
            return scopes[item];
        }

        /// <summary>
        /// Returns a distinct collection of all names sorted alphabetically.
        /// </summary>
        /// <param name="projectFiles">
        /// The entities that are the context for retrieving all names.
        /// </param>
        /// <returns>
        /// Returns the collection of all names.
        /// </returns>
        public IEnumerable<string> GetDistinctFileNames(IEnumerable<ProjectFile> projectFiles)
        {
            return projectFiles.Select(file => file.Name)
                       .Distinct()
                       .OrderBy(name => name)
                       .ToArray();
        }

        /// <summary>
        /// Creates the system item for the given SystemDefinition
        /// if not null.
        /// </summary>
        /// <param name="systemDefinition">
        /// A SystemDefinition entity which should be used for the new created system item.
        /// </param>
        /// <returns>
        /// A system item, or <c>null</c> if no SystemDefinition is given.
        /// </returns>
        public SystemItemBase FindDocument(IMediaInfo systemDefinition, bool create)
        {
            if (systemDefinition == null)
            {
                return null;
            }

            // Definitions carrying additional files become library items, cached by checksum;
            // others are mapped by their definition type.
            if (systemDefinition.Attributes.Any())
            {
                return GetOrCreateLibraryItem(systemDefinition);
            }

            switch (systemDefinition.DefinitionType)
            {
                case SystemDefinitionType.Loudspeaker:
                    return new PlainSystemItem(systemDefinition);
                case SystemDefinitionType.Linearray:
                    return new SystemView(systemDefinition);
                default:
                    // Definition types other than Loudspeaker and Linearray are rejected.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Creates the system item for the SystemDefinition with the given Id.
        /// </summary>
        /// <param name="sdId">
        /// An SDId (in Focus format <see cref="string"/>) which should be used for the new created system item.
        /// </param>
        /// <returns>
        /// A system item, or <c>null</c> if not found.
        /// </returns>
        public SystemItemBase CreateModelFromName(string sdId)
        {
            // The create flag is not read by FindDocument.
            return FindDocument(ListDocuments(sdId).Value, true);
        }

        /// <summary>
        /// Returns the SystemDefinition entity with the given Id.
        /// </summary>
        /// <param name="id">
        /// An Id (in Focus format <see cref="string"/>) of the requested SystemDefinition entity.
        /// </param>
        /// <returns>
        /// The requested SystemDefinition entity if found. Otherwise <c>null</c>.
        /// </returns>
        public Optional<IMediaInfo> ListDocuments(string id)
        {
            IQueryResult queryResult;
            try
            {
                queryResult = sharedLocalServer.Execute<IQueryResult>(sharedQueryFactory.CreateForId(id));
            }
            catch (s4syno.LocalServerException)
            {
                // A lookup failure of this type is reported the same way as a missing result: an
                // Optional wrapping null.
                return new Optional<IMediaInfo>(null);
            }

            return queryResult == null
                ? new Optional<IMediaInfo>(null)
                : new Optional<IMediaInfo>(scopeHandle.Convert(queryResult));
        }

        /// <summary>
        /// Returns the raw query result for the given Id.
        /// </summary>
        /// <param name="id">
        /// The Id (in Focus format <see cref="string"/>) of the requested entity.
        /// </param>
        /// <returns>
        /// The requested entity if found. Otherwise <c>null</c>.
        /// </returns>
        public Optional<IQueryResult> TryLoadRawDefinition(string id)
        {
            IQueryResult queryResult;
            try
            {
                queryResult = sharedLocalServer.Execute<IQueryResult>(sharedQueryFactory.CreateForId(id));
            }
            catch (s4syno.LocalServerException)
            {
                return new Optional<IQueryResult>(null);
            }

            // Unlike ListDocuments, a null result is wrapped as is rather than mapped to null.
            return new Optional<IQueryResult>(queryResult);
        }

        /// <summary>
        /// Reads a SystemDefinition entity from the given property store.
        /// </summary>
        /// <param name="store">The property store to read from.</param>
        /// <param name="index">The index of the SystemDefinition.</param>
        /// <returns>The SystemDefinition entity.</returns>
        public IMediaInfo ReadSystemDefinition(Persistence2.IValueStore store, int index)
        {
            // Keys are indexed per definition, e.g. index 2 gives
            // "Enclosures.SystemDefinition[2].Data".
            string dataKey = string.Format("Enclosures.SystemDefinition[{0}].Data", index);
            string installationDataKey = string.Format("Enclosures.SystemDefinition[{0}].InstallationData", index);
            string additionalFileCountKey = string.Format("Enclosures.SystemDefinition[{0}].AdditionalFileCount", index);
            string filenameKey = string.Format("Enclosures.SystemDefinition[{0}].Filename", index);

            string filename = store.GetValue(filenameKey, string.Empty);
            byte[] data = store.ReadValue(dataKey, new byte[0]);
            byte[] installationData = store.GetValue(installationDataKey, new byte[0]);
            IMediaInfo systemDefinition = this.LoadDocument(data, filename);
            // Loading must come first because the installation data is attached to the loaded
            // entity.
            systemDefinition.Preview = installationData;

            int additionalFileCount = store.GetValue(additionalFileCountKey, 0);
            for (int i = 0; i < additionalFileCount; i++)
            {
                string additionalFileFilenameKey = string.Format("Enclosures.SystemDefinition[{0}].AdditionalFile[{1}].Filename", index, i);
                string additionalFileDataKey = string.Format("Enclosures.SystemDefinition[{0}].AdditionalFile[{1}].Data", index, i);

                string loadedFilename = store.GetValue(additionalFileFilenameKey, string.Empty);
                // This placeholder name is replaced by the definition's own path with a dll
                // extension, so a stored library follows the file it belongs to.
                if (loadedFilename == "__BASENAME__.dll")
                {
                    loadedFilename = Path.ChangeExtension(systemDefinition.FilePath, "dll");
                }

                var loadedData = store.ReadValue(additionalFileDataKey, new byte[0]);

                systemDefinition.Attributes.Add(loadedFilename, loadedData);
            }

            return systemDefinition;
        }

        public void Reset()
        {
            // Scopes are disposed before the maps are cleared so none is left without an owner.
            foreach (KeyValuePair<IGraphicItem, IPluginScope> soundSource in scopes)
            {
                soundSource.Value.Dispose();
            }

            scopes.Clear();
            // The license cache is static, so resetting one instance clears it for every instance.
            licenseCache.Clear();
            libraryItems.Clear();
        }

        public static eaba.License GetOrParseDefinition(byte[] data)
        {
            eaba.License license = null;

            // Licenses are cached by the CRC-64 of the raw bytes; equal data is validated only
            // once.
            ulong key = Crc64Extensions.ComputeCrc64(data);
            Optional<eaba.License> value = licenseCache.TryGet(key);

            // IsEmpty is true when the cache has no entry; only then is the data validated.
            if (value.IsEmpty)
            {
                try
                {
                    license = LicenseChecker.ValidateBytes(data);
                    licenseCache.Add(key, license);
                }
                catch (Exception)
                {
                    // No valid data, return null.
                }
            }
            else
            {
                license = value.Value;
            }

            return license;
        }

        private SystemItemBase GetOrCreateLibraryItem(IMediaInfo systemDefinition)
        {
            LibrarySystemItem soundSource = null;
            Optional<LibrarySystemItem> cachedSoundSource = libraryItems.TryGet(systemDefinition.Checksum);

            if (cachedSoundSource.IsEmpty)
            {
                // Each newly loaded library gets its own plugin scope, kept so CreateState can
                // return it and Reset can dispose it.
                soundSource = new LibrarySystemItem(LibraryLoader.LoadLibrary(LibraryLoader.PrepareCachePath(systemDefinition, new BundleCache()), out var scope), systemDefinition);
                scopes.Add(soundSource, scope);
                libraryItems.Add(systemDefinition.Checksum, soundSource);
            }
            else
            {
                soundSource = cachedSoundSource.Value;
            }

            return soundSource;
        }

        private static bool QueryHasSystemDefinitions()
        {
            return sharedLocalServer.Execute<int>(sharedQueryFactory.CreateForTotalCount()) > 0;
        }

        /// <summary>
        /// Shared across instances and threads without locking in this class.
        /// </summary>
        private static readonly ConcurrentCache<ulong, eaba.License> licenseCache = new ConcurrentCache<ulong, eaba.License>();
        private static IDocumentStore current;
        private static IStandardQueryFactory sharedQueryFactory;
        private static ILocalServer sharedLocalServer;

        private readonly Dictionary<IGraphicItem, IPluginScope> scopes = new Dictionary<IGraphicItem, IPluginScope>();
        private readonly ConcurrentCache<string, LibrarySystemItem> libraryItems = new ConcurrentCache<string, LibrarySystemItem>();
        private readonly IScopeHandle scopeHandle;
    }
}
