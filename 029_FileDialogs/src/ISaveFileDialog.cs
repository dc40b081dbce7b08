/*
 * Defines a save-file dialog: set the file types, select one of them, and set the name, title and
 * folder, then call Validate and read back the selected type and name.
 */
using System.Collections.Generic;

namespace FileDialogs
{
    public interface ISaveFileDialog
    {
        FileType SelectedFileType { get; }

        string SelectedFileName { get; }

        void SetFileTypes(IEnumerable<FileType> fileTypes);

        void SelectFileType(FileType fileType);

        void SetAddExtension(bool value);

        void SetFileName(string value);

        void SetTitle(string value);

        void SetInitialDirectory(string value);

        bool Validate();
    }
}
