/*
 * Stores a description and a root folder, then shows a folder browser built from them and records
 * the chosen path when the user confirms. The setters must run before ShowFolderDialog for their
 * values to apply.
 */
using System;
using System.Windows.Forms;

using FileDialogs;

namespace s4gwi
{
    internal class FolderBrowserSettings : FolderDialogBase
    {
        public void SetDescription(string value)
        {
            description = value;
        }

        private string description;

        public string SelectedPath { get; private set; }

        public void SetRootFolder(Environment.SpecialFolder value)
        {
            rootFolder = value;
        }

        /// <summary>
        /// Until SetRootFolder is called, this holds the enum's zero value,
        /// Environment.SpecialFolder.Desktop.
        /// </summary>
        private Environment.SpecialFolder rootFolder;

        public bool ShowFolderDialog()
        {
            // A new dialog is created and disposed on every call, so it always reflects the
            // current settings.
            using (var dialog = new FolderBrowserDialog
                   {
                       Description = description,
                       RootFolder = rootFolder
                   })
            {
                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Only an OK result overwrites SelectedPath; on cancel the previous selection,
                    // or null, stays.
                    SelectedPath = dialog.SelectedPath;
                }

                return result == DialogResult.OK;
            }
        }
    }
}
