/*
 * Creates uniquely named, pre-sized backing files in a CalculationCache folder under the
 * configured temp folder and maps each one into memory. Construction either creates the folder or
 * tries to delete stale files already in it. Dispose closes every mapping it created and then
 * tries to delete the files it made. A file is deleted only when its last access time is more than
 * half a second old, and failures are ignored, so files still in use remain.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Licensing
{
    [Export(typeof(IMappedFileSource))]
    public class MemoryMappedFileProvider : IMappedFileSource, IDisposable
    {
        /// <summary>
        /// Every mapping handed out is kept here so Dispose can close it.
        /// </summary>
        private List<MemoryMappedFile> mappedFiles;

        private const string CacheFolderName = "CalculationCache";

        private readonly INamedMetric tempFolderInformation;

        public MemoryMappedFileProvider(INamedMetric tempFolderInformation)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(tempFolderInformation, "tempFolderInformation");

            this.tempFolderInformation = tempFolderInformation;
            MappedFiles = new List<MemoryMappedFile>();
            PrepareCacheFolder();
        }

        private List<MemoryMappedFile> MappedFiles
        {
            get => mappedFiles;
            set => mappedFiles = value;
        }

        /// <summary>
        /// Records each backing file this instance creates, so Dispose deletes only those files.
        /// </summary>
        private readonly HashSet<FileInfo> createdFiles = new HashSet<FileInfo>();

        public void Dispose()
        {
            // Mappings are closed before deletion is attempted, so their files are no longer held
            // open.
            DisposeMappedFiles();
            DeleteUnusedFiles(createdFiles);
        }

        public MemoryMappedFile CreateMappedFile(long size)
        {
            // A fresh GUID per call keeps file names from colliding inside the shared folder.
            var name = Guid.NewGuid().ToString();
            // TempFolder must end with a path separator, as the folder name is appended directly.
            // Joined with the system's separator: MemoryMappedFile opens the path as given (Mono maps no
            // backslashes there).
            var path = Path.Combine(tempFolderInformation.TempFolder + CacheFolderName, name);

            // SetLength reserves the requested size, because CreateFromFile with no capacity maps
            // the file's current length; the using block closes the file before it is mapped.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                stream.SetLength(size);
                stream.Close();
            }

            createdFiles.Add(new FileInfo(path));

            var file = MemoryMappedFile.CreateFromFile(path);
            MappedFiles.Add(file);
            return file;
        }

        private void DisposeMappedFiles()
        {
            foreach (var file in MappedFiles)
            {
                file.Dispose();
            }
        }

        private void PrepareCacheFolder()
        {
            var folder = new DirectoryInfo(tempFolderInformation.TempFolder + CacheFolderName);
            if (!folder.Exists)
            {
                folder.Create();
                return;
            }

            // An existing folder is cleared of stale files already present; a newly created folder
            // needs no cleanup.
            DeleteUnusedFiles(folder.GetFiles());
        }

        private static void DeleteUnusedFiles(IEnumerable<FileInfo> files)
        {
            foreach (var file in files)
            {
                try
                {
                    // Example: a file last accessed 2 seconds ago is deleted, while one touched
                    // 0.1 seconds ago is kept.
                    if (DateTime.Now - file.LastAccessTime > TimeSpan.FromSeconds(0.5))
                    {
                        file.Delete();
                    }
                }
                catch (Exception)
                {
                    // is in use, therefore skip!
                }
            }
        }
    }
}
