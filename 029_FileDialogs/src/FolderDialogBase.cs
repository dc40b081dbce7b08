using System;

namespace FileDialogs
{
    /// <summary>
    /// A folder picker that starts at a special folder and reports the chosen path.
    /// </summary>
    public interface FolderDialogBase
    {
        /// <summary>
        /// Sets the description of the dialog.
        /// </summary>
        void SetDescription(string value);

        /// <summary>
        /// The path selected by the user.
        /// </summary>
        string SelectedPath { get; }

        /// <summary>
        /// Sets the folder where the dialog should start looking.
        /// </summary>
        /// <param name="value">The folder.</param>
        void SetRootFolder(Environment.SpecialFolder value);

        /// <summary>
        /// Returns whether the user confirmed a folder.
        /// </summary>
        bool ShowFolderDialog();
    }
}
