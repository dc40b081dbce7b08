/*
 * Reads a plugin file through the injected file system and produces a record holding its bytes,
 * its file name and a hash. The hasher computes the hash over a single-file Gll bundle built from
 * that name and those bytes.
 */
namespace Licensing
{
    using FileBundles;
    using global::Geometry;
    using System.IO;
    using System.IO.Abstractions;

    [System.ComponentModel.Composition.Export]
    internal class FileBundleReader : IItemFinder
    {
        private readonly IFileSystem fileSystem;
        private readonly IBundleHasher hashFactory;

        public FileBundleReader(IFileSystem fileSystem, IBundleHasher hashFactory){
            ArgumentGuard.ThrowIfNullNamed(fileSystem, "fileSystem");
            ArgumentGuard.ThrowIfNullNamed(hashFactory, "hashFromFileBundle");
            this.fileSystem=fileSystem;
            this.hashFactory=hashFactory;
        }

        public IRecordData ReadBundle(string path){
            byte[] content=this.fileSystem.File.ReadAllBytes(path);
            // Only the final path segment is kept, so the same file in two different folders gets
            // the same name.
            string fileName=Path.GetFileName(path);
            string hash=this.hashFactory.ComputeHash(new FileBundle(BundleType.Gll, new BundleFile(fileName, content)));
            return new PluginFileBundle(content, fileName, hash);
        }
    }
}
