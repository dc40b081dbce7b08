using System;

namespace s4sy
{
    /// <summary>
    /// A set of files to import into the library, imported one at a time.
    /// </summary>
    public interface IFileSet
    {
        int FileCount { get; }

        /// <summary>
        /// Raised after each file with the number of files done.
        /// </summary>
        event Action<int> FileProcessed;

        event Action ImportCompleted;

        void ImportFiles();
    }
}
