/*
 * Turns raw assembly bytes into a plugin instance. The bytes are named by their CRC-64 hash and
 * written once into a temporary cache directory. Mono.Cecil then inspects the file for the one
 * top-level type implementing an interface with TPlugin's name. Finally the assembly is loaded
 * from that file and the type created by reflection. The cache directory is created in the
 * constructor and deleted on Dispose. Identical bytes map to the same file name, so repeat loads
 * reuse the stored file.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using Mono.Cecil;

namespace Licensing
{
    [Export]
    internal class PluginCacheLoader : IDataLoader, IDisposable
    {
        private readonly Validation.TempDirectoryProvider directoryProvider;
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Created once per loader and shared by every LoadPlugin call until Dispose removes it.
        /// </summary>
        private readonly DirectoryInfo cacheDirectory;

        public PluginCacheLoader(
            Validation.TempDirectoryProvider pluginExtractor,
            IFileSystem fileSystem
        )
        {
            this.fileSystem = fileSystem;
            directoryProvider = pluginExtractor;
            cacheDirectory = pluginExtractor.
                CreateDirectory(
                );
        }

        public void Dispose()
        {
            directoryProvider.DeleteDirectory(
                cacheDirectory
            );
        }

        public EventRunner.Optional<TPlugin> LoadPlugin<TPlugin>(byte[] libraryData)
            where TPlugin : class
        {
            // The order matters: the path must exist before storing, and the file must be on disk
            // before both the Cecil inspection and the reflection load, which read it by path.
            string libraryPath = this.GetLibraryPath(
                libraryData
            );

            this.StoreLibrary(
                libraryData,
                libraryPath
            );

            string className = LoadPluginClassnameFromPluginDependencies<TPlugin>(
                libraryPath
            );

            // If the assembly has no type with that name, GetType returns null.
            // Activator.CreateInstance then throws, and the caller gets an empty result instead of
            // an exception.
            return loadPluginWithReflection<TPlugin>(
                LoadPluginTypeFromLibrary(
                    libraryPath,
                    className
                )
            );
        }

        private string GetLibraryPath(byte[] libraryData)
        {
            using (MemoryStream memoryStream =
                   new MemoryStream(
                       libraryData
                   ))
            {
                using (Crc64HashAlgorithm hashAlgorithm =
                       new Crc64HashAlgorithm(
                       ))
                {
                    // The hash covers the whole byte array, so any changed byte gives a different
                    // file name.
                    hashAlgorithm.ComputeHash(memoryStream);
                    // The codec's Decode turns the hash bytes into text, and ".dll" is appended to
                    // form the file name inside the cache directory.
                    string name = new Validation.Base32Codec().Decode(
                        hashAlgorithm.Hash
                    ) + ".dll";
                    return Path.Combine(
                        cacheDirectory.FullName,
                        name
                    );
                }
            }
        }

        private void StoreLibrary(
            byte[] libraryData,
            string filename
        )
        {
            // An existing file with that name is left untouched. Because the name comes from the
            // hash, it holds the same bytes from an earlier call.
            if (!fileSystem.File.Exists(
                    filename
                ))
            {
                fileSystem.File.WriteAllBytes(
                    filename,
                    libraryData
                );
            }
        }

        private string LoadPluginClassnameFromPluginDependencies<TPlugin>(string filename)
            where TPlugin : class
        {
            // Cecil reads an in-memory copy of the file bytes instead of the file itself.
            using (MemoryStream memoryStream =
                   new MemoryStream(
                       fileSystem.File.ReadAllBytes(
                           filename
                       )
                   ))
            {
                AssemblyDefinition assemblyDefinition =
                    AssemblyDefinition.
                        ReadAssembly(
                            memoryStream
                        ); // reading the assembly before it is loaded ensures that no lock is generated.
                try
                {
                    // Types match by simple interface name only, so the namespace is ignored.
                    // Single throws when there is no match or more than one, and both cases end in
                    // the "misses an implementation" error.
                    TypeReference
                        pluginType = assemblyDefinition.MainModule.Types.
                            Single(
                                type => type.Interfaces.Any(
                                    id => id.Name == typeof(TPlugin).Name
                                )
                            );
                    return pluginType.FullName;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "The plugin misses an implementation of {0}.",
                            typeof(TPlugin).Name
                        ),
                        ex
                    );
                }
            }
        }

        private static Type LoadPluginTypeFromLibrary(
            string pluginAssemblyName,
            string TPluginClassName
        )
        {
            // LoadFrom uses the cached file path. GetType returns null rather than throwing when
            // the name is not found.
            return Assembly.LoadFrom(
                pluginAssemblyName
            ).GetType(
                TPluginClassName
            );
        }

        private static EventRunner.Optional<TPlugin> loadPluginWithReflection<TPlugin>(
            Type pluginPluginType
        )
            where TPlugin : class
        {
            // A missing type, a failing constructor or a cast to TPlugin that fails all end in the
            // catch block.
            try
            {
                return
                    (EventRunner.Optional<TPlugin>)
                    (TPlugin)Activator.
                        CreateInstance(
                            pluginPluginType
                        );
            }
            catch (Exception)
            {
                // For a class type parameter default is null, which converts to the empty
                // optional.
                return (EventRunner.Optional<TPlugin>)default(TPlugin);
            }
        }
    }
}
