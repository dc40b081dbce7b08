/*
 * Resolves a path to a file bundle by asking every injected specific loader to try it and keeping
 * only the results that hold a value. A missing file is logged as an error and returns None before
 * any loader runs. At most one loader may succeed; two or more successes throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Abstractions;
using System.Linq;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.ObjectModel.Logging;
using S4.Core;

namespace FileBundles
{
    [Export]
    public class BundleFinder : IBundleFinder
    {
        private readonly IFileSystem pFileSystem;
        private readonly IEnumerable<ISpecificBundleLoader> pSpecificLoaders;

        public BundleFinder(
            IFileSystem fileSystem,
            IEnumerable<ISpecificBundleLoader> specificLoaders)
        {
            pFileSystem = fileSystem;
            pSpecificLoaders = specificLoaders;
        }

        public Optional<IFileBundle> FindBundle(string fileName, ILog log)
        {
            if (!pFileSystem.FileInfo.FromFileName(fileName).Exists)
            {
                log.AddEntry(new LogEntry(LogEntryType.Error, LogMessages.NoValidFileBundleUnderPath, fileName, string.Empty));
                return Optional<IFileBundle>.None();
            }

            // All loaders run even after one has succeeded, which is how a second success gets
            // detected.
            Optional<IFileBundle>[] loadedFileBundles = (from loader in pSpecificLoaders select loader.TryLoad(fileName, log)).Where(loader => loader.HasValue).ToArray();

            if (loadedFileBundles.Length > 1)
            {
                throw new InvalidOperationException("There should only be one ISpecificFileBundleLoader being able to load a file.");
            }

            // When no loader succeeds, this returns the default value of Optional<IFileBundle>,
            // not an explicit None.
            return loadedFileBundles.SingleOrDefault();
        }
    }
}
