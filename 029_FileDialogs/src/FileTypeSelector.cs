/*
 * Keeps a save dialog's list of file types and turns it into a filter string, a one-based selected
 * index and a default extension for a subclass's Validate to use. SetFileTypes normally comes
 * first, and if it has not, SelectFileType seeds the list with the single given type. Both paths
 * end in SelectFilterIndex, and GetFileType maps an index back to its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileDialogs
{
    public abstract class FileTypeSelector : ISaveFileDialog
    {
        private List<FileType> m_FileTypes;

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns>True if the user confirmed, and false otherwise.</returns>
        public abstract bool Validate();

        /// <summary>
        /// The filter built from the known file types.
        /// </summary>
        protected string Filter { get; private set; }

        /// <summary>
        /// The one-based index of the selected filter.
        /// </summary>
        protected int FilterIndex { get; private set; }

        protected string DefaultExtension { get; private set; }

        protected bool AddExtension { get; private set; }

        protected string FileName { get; private set; } = "";

        protected string Title { get; private set; } = "";

        protected string InitialDirectory { get; private set; } = "";

        public FileType SelectedFileType { get; protected set; }

        public string SelectedFileName { get; protected set; }

        public void SetFileTypes(IEnumerable<FileType> fileTypes)
        {
            m_FileTypes = fileTypes.ToList();
            // Uses only each type's first extension, and Aggregate throws on an empty list; for
            // example, Text [txt, log] and CSV [csv] give "Text (*.txt)|*.txt|CSV (*.csv)|*.csv".
            Filter = m_FileTypes
                .Select(type => type.Description + " (*." + type.Extensions.First() + ")|*." + type.Extensions.First())
                .Aggregate((left, right) => left + "|" + right);
            SelectFilterIndex(1);
        }

        public void SelectFileType(FileType fileType)
        {
            if (m_FileTypes == null)
            {
                SetFileTypes(new FileType[] { fileType });
                return;
            }
            // Matches by reference, since FileType defines no equality of its own; the same
            // instance listed twice makes SingleOrDefault throw.
            FileType match = m_FileTypes.SingleOrDefault(type => type == fileType);
            if (match == null)
            {
                throw new ArgumentException("The given file type is not part of the set of known file types.\r\n");
            }
            // Converts the zero-based list position to the one-based filter index.
            SelectFilterIndex(m_FileTypes.IndexOf(match) + 1);
        }

        public void SetAddExtension(bool value)
        {
            AddExtension = value;
        }

        public void SetFileName(string value)
        {
            FileName = value;
        }

        public void SetTitle(string value)
        {
            Title = value;
        }

        public void SetInitialDirectory(string value)
        {
            InitialDirectory = value.TrimEnd('\\');
        }

        protected FileType GetFileType(int index)
        {
            // The index is one-based, so filter index 1 reads the first list entry.
            return m_FileTypes[index - 1];
        }

        private void SelectFilterIndex(int index)
        {
            FilterIndex = index;
            // Tracks the chosen type's first extension; for example, index 2 in the list above
            // gives csv.
            DefaultExtension = m_FileTypes[FilterIndex - 1].Extensions.First();
        }
    }
}
