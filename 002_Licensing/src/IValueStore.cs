/*
 * Gets a bundle cache path, or writes bundle files to a folder, for media info.
 */
namespace Licensing
{
    internal interface IValueStore
    {
        string GetBundleCachePath(Licensing.IMediaInfo media);
        void WriteBundleFiles(Licensing.IMediaInfo media, string targetFolder);
    }
}
