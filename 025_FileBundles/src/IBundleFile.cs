namespace FileBundles
{
    /// <summary>
    ///     Represents file which has been loaded by any load operation (e.g. <see cref="BundleFinder"/>).
    /// </summary>
    public interface IBundleFile
    {
        /// <summary>
        /// Name of the loaded file and its raw contents.
        /// </summary>
        string FileName { get; }

        byte[] Data { get; }
    }
}
