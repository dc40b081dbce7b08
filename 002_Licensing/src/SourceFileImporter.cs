/*
 * Gathers every .gll file under the given directories, recursively, once at construction, and
 * ImportFiles later walks that fixed list in order. For each file it raises FileStarted with the
 * bare file name and resolves an importer for the path. The importer is applied only when a query
 * for its bundle name returns null. FileProcessed reports a running count after every file,
 * whether the file was imported, skipped or failed, and ImportCompleted fires once at the end.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;
    using S4.Core;
    using global::Geometry;

    /// <summary>
    /// Imports the GLL files found in a set of input directories
    /// that are not yet known to the query backend.
    /// </summary>
    internal class SourceFileImporter : s4sy.IFileSet
    {
        public SourceFileImporter(IFileSystem fileSystem, IEnumerable<string> inputDirectories, IKeyLookup fileItemImporterFactory, s4sy.IStandardQueryFactory queryObjectFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(fileSystem, "fileSystem");
            ArgumentGuard.ThrowIfNullNamed(inputDirectories, "inputDirectories");
            ArgumentGuard.ThrowIfNullNamed(fileItemImporterFactory, "fileItemImporterFactory");
            ArgumentGuard.ThrowIfNullNamed(queryObjectFactory, "queryObjectFactory");

            importerFactory = fileItemImporterFactory;
            queryFactory = queryObjectFactory;
            // Files added to the directories after construction are not picked up, and FileCount
            // reports this snapshot. Any exception thrown by GetFiles propagates out of the
            // constructor.
            files = inputDirectories
                .SelectMany(directory => fileSystem.Directory.GetFiles(directory, "*.gll", SearchOption.AllDirectories))
                .ToArray();
        }

        public int FileCount => files.Length;

        public event Action<string> FileStarted;

        public event Action<int> FileProcessed;

        public event Action ImportCompleted;

        public event Action<Exception> ImportFailed;

        public void ImportFiles()
        {
            int count = 0;
            foreach (string filePath in files)
            {
                EventRaiser.Raise(FileStarted, Path.GetFileName(filePath));
                try
                {
                    IImageInfo fileItemImporter = this.importerFactory.Resolve(filePath);
                    // A null query result means the bundle is not yet known, so Apply runs only
                    // then; known bundles are skipped silently.
                    if (this.queryFactory.CreateForId(fileItemImporter.BundleName).Run() == null)
                    {
                        fileItemImporter.Apply();
                    }
                }
                catch (s4syno.LocalServerException)
                {
                    // => Precalc-File may be corrupt or
                    //    FormatSpec-File may not be accessible, ignore ...
                }
                catch (Exception e)
                {
                    // => Precalc-File is corrupt at related FormatSpec-File,
                    //    store information, continue ...
                    EventRaiser.Raise(ImportFailed, e);
                }
                // This line also runs after either catch, so for three files FileProcessed reports
                // 1, 2, 3 even if the second file failed.
                EventRaiser.Raise(FileProcessed, ++count);
            }

            // Failures never stop the loop, so ImportCompleted follows any ImportFailed events.
            EventRaiser.Raise(ImportCompleted);
        }

        private readonly string[] files;
        private readonly IKeyLookup importerFactory;
        private readonly s4sy.IStandardQueryFactory queryFactory;
    }
}
