using System.Collections.Generic;

namespace FileDialogs
{
    /// <summary>
    /// The root dialog interface.
    /// </summary>
    public interface IFileDialogOptions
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
        /// Returns whether the current settings are acceptable.
        /// </summary>
        bool Validate();
    }
}
