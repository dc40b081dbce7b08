using System.Collections.Generic;

namespace FileDialogs
{
    /// <summary>
    /// The open-file dialog.
    /// </summary>
    public interface IOpenFileDialog
    {
        /// <summary>
        /// Implementations may build the dialog filter from these types.
        /// </summary>
        void SetFileTypes(IEnumerable<FileType> fileTypes);

        void SetTitle(string value);

        void SetDefaultExtension(string value);

        void SetInitialDirectory(string value);

        void SetMultiSelect(bool value);

        /// <summary>
        /// Shows the dialog; true when the user confirmed.
        /// </summary>
        bool Validate();

        /// <summary>
        /// The files the user chose.
        /// </summary>
        IEnumerable<string> FileNames { get; }
    }
}
