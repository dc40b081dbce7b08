using Geometry;

namespace FileBundles
{
    /// <summary>
    ///     Represents file which has been loaded by any load operation (e.g. <see cref="BundleFinder"/>).
    /// </summary>
    public class BundleFile : IBundleFile
    {
        /// <summary>
        /// Both fields are non-null after construction. Data is kept as the given array, so later
        /// changes to it show through.
        /// </summary>
        private readonly string pFilename;
        private readonly byte[] pRelevantData;

        public BundleFile(string fileName, byte[] data)
        {
            ArgumentGuard.ThrowIfNullNamed(fileName, nameof(fileName));
            ArgumentGuard.ThrowIfNullNamed(data, nameof(data));

            pFilename = fileName;
            pRelevantData = data;
        }

        public string FileName { get { return pFilename; } }
        public byte[] Data { get { return pRelevantData; } }
    }
}
