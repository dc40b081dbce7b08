using System.IO;

namespace CommonUtilities
{
    public static class PathHelper
    {
        /// <summary>
        /// The directory of the path with its trailing separator, so that a file name can be appended directly;
        /// empty when the path names no directory.
        /// </summary>
        public static string GetDirectory(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(directory) || directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                return directory ?? string.Empty;
            }
            return directory + Path.DirectorySeparatorChar;
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }
    }
}
