using System.Collections.Generic;

namespace FileDialogs
{
    /// <summary>
    /// A file type with one or more extensions and a description shown in dialog filters.
    /// </summary>
    public class FileType
    {
        /// <summary>
        ///  constructor.
        /// </summary>
        /// <param name="extension">The extension of the file type.</param>
        /// <param name="description">The description of the file type.</param>
        public FileType(string extension, string description = "")
        {
            // The single extension is wrapped in a one-element list so both constructors expose
            // the same shape.
            Extensions = new List<string>() { extension };
            Description = description;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="extensions">An enumeration of extensions concerned with the file type.</param>
        /// <param name="description">The description of the file type.</param>
        public FileType(IEnumerable<string> extensions, string description = "")
        {
            // The given sequence is kept as passed, so it is read again each time Extensions is
            // enumerated.
            Extensions = extensions;
            Description = description;
        }
        /// <summary>
        /// A collection containing the extensions of the file type.
        /// </summary>
        public IEnumerable<string> Extensions { get; private set; }
        /// <summary>
        /// The description of the file type.
        /// </summary>
        public string Description { get; private set; }
    }
}
