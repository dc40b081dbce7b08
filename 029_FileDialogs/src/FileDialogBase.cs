using System;
using System.Collections.Generic;
using System.Linq;

namespace FileDialogs
{
    /// <summary>
    /// Holds the common settings of a file dialog.
    /// </summary>
    public abstract class FileDialogBase : IOpenFileDialog
    {
        /// <summary>
        /// The title of the dialog.
        /// </summary>
        protected string m_DialogTitle { get; private set; } = "";
        /// <summary>
        /// The path where the dialog should default to 
        /// on startup.
        /// </summary>
        protected string InitialDirectory { get; private set; } = "";

        /// <summary>
        /// The default extension of the dialog.
        /// </summary>
        protected string DefaultExtension { get; private set; } = "";

        /// <summary>
        /// the filter to display on the dialog. 
        /// </summary>
        protected string Filter { get; private set; } = "";

        /// <summary>
        /// The file name the dialog starts with.
        /// </summary>
        protected string FileName { get; private set; } = "";
        /// <summary>
        /// The files the user chose.
        /// </summary>
        public IEnumerable<string> FileNames { get; protected set; }
        /// <summary>
        ///  Whether the dialog should be able to support
        ///  multi-file Open and/or Save operations.
        /// </summary>
        protected bool MultiSelect { get; private set; }

        /// <summary>
        /// Shows the dialog; true when the user confirmed.
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// Sets the file types supported by this dialog and builds the filter from them.
        /// </summary>
        /// <param name="fileTypes">An IEnumerable containing the file types
        /// supported by this dialog.</param>
        public void SetFileTypes(IEnumerable<FileType> fileTypes)
        {
            FileType[] types = fileTypes.ToArray();
            // Built from the array so the input sequence is only enumerated once.
            Filter = BuildFilter(types);
        }
        /// <summary>
        /// Sets the title of the dialog.
        /// </summary>
        public void SetTitle(string Title)
        {
            m_DialogTitle = Title;
        }

        /// <summary>
        /// Sets the default extension of the dialog.
        /// </summary>
        /// <param name="value">The extension.</param>
        public void SetDefaultExtension(string value)
        {
            // Null or empty leaves the earlier value unchanged instead of clearing it.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            DefaultExtension = value;
        }

        /// <summary>
        /// Sets the directory where the dialog should default to on startup.
        /// </summary>
        /// <param name="value">The directory.</param>
        public void SetInitialDirectory(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // Trailing backslashes are removed, so "C:\Data\\" becomes "C:\Data".
            InitialDirectory = value.TrimEnd('\\');
        }

        /// <summary>
        /// Sets whether multiple files can be selected or saved to using this dialog.
        /// </summary>
        /// <param name="value"></param>
        public void SetMultiSelect(bool value)
        {
            MultiSelect = value;
        }

        /// <summary>
        /// Each type yields "Description (patterns)|patterns|". For example Text with txt and log
        /// gives "Text (*.txt;*.log)|*.txt;*.log", and the last separator is trimmed.
        /// </summary>
        private static string BuildFilter(IEnumerable<FileType> fileTypes)
        {
            string filter = "";
            foreach (FileType type in fileTypes)
            {
                // With no description the entry starts directly with the bracketed patterns.
                if (!string.IsNullOrEmpty(type.Description))
                {
                    filter = filter + type.Description + " ";
                }
                string patterns = "*.";
                patterns += string.Join(";*.", type.Extensions);
                filter += string.Format("({0})|{0}|", patterns);
            }
            // Only the final pipe is removed, so entries stay paired as display text and pattern.
            filter = filter.TrimEnd('|');
            return filter;
        }
    }
}
