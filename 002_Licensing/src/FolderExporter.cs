/*
 * Writes the media of chosen query results into a folder the user picks. Each result gets one
 * subfolder holding its main file and every attribute file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Abstractions;
using FileDialogs;
using s4sy;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    [Export]
    internal class FolderExporter
        :
            IQueueSink
    {
        private readonly System.IO.Abstractions.IFileSystem fileSystem;
        private readonly FolderDialogFactory folderDialogFactory;
        private readonly IScopeHandle scopeHandle;

        public FolderExporter(IFileSystem fileSystem, FolderDialogFactory folderDialogFactory, IScopeHandle scopeHandle)
        {
            this.fileSystem = fileSystem;
            this.folderDialogFactory = folderDialogFactory;
            this.scopeHandle = scopeHandle;
        }

        public void ExportToFolders(IEnumerable<IQueryResult> items)
        {
            IFolderDialog dialog = folderDialogFactory.CreateSettings();
            dialog.SetRootFolder(Environment.SpecialFolder.Desktop);
            dialog.SetDescription(Strings.SoundSourceBrowserExportHeading);
            // Cancelling the folder dialog ends the export before any item is converted.
            if (!dialog.ShowFolderDialog())
            {
                return;
            }
            string rootFolder = dialog.SelectedPath;
            foreach (IQueryResult item in items)
            {
                // Creator and name are lowercased and the version is kept as is, so creator Abc,
                // name Box and version 2 give the folder abc.box.2. An existing folder is reused,
                // since CreateDirectory does nothing when the folder already exists.
                string name = item.Creator.ToLower() + "." + item.Name.ToLower() + "." + item.Version;
                string folder = fileSystem.Path.Combine(rootFolder, name);
                fileSystem.Directory.CreateDirectory(folder);
                WriteMedia(folder, scopeHandle.Convert(item));
            }
        }

        private void WriteMedia(string folder, IMediaInfo media)
        {
            // The main file is named by the media's FilePath and each attribute by its key, all
            // inside the same folder. Files already there under those names are overwritten.
            fileSystem.File.WriteAllBytes(fileSystem.Path.Combine(folder, media.FilePath), media.Data);
            foreach (System.Collections.Generic.KeyValuePair<string, byte[]> attachment in media.Attributes)
            {
                fileSystem.File.WriteAllBytes(fileSystem.Path.Combine(folder, attachment.Key), attachment.Value);
            }
        }
    }
}
