using System;
using System.IO;

namespace Geometry
{
    /// <summary>
    /// Hands out a scratch directory of its own under the user's temporary folder (the plugin
    /// cache's DLLs) and removes it again when it is handed back.
    /// </summary>
    public class TempDirectoryProvider
    {
        /// <summary>
        /// Creates a new, empty directory with a unique name.
        /// </summary>
        public DirectoryInfo CreateDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Deletes a directory made by <see cref="CreateDirectory"/> with all it holds.
        /// </summary>
        public void DeleteDirectory(DirectoryInfo directory)
        {
            if (directory.Exists)
                directory.Delete(true);
        }
    }
}
