/*
 * Accepts only existing files with a ".gll" extension, compared case-insensitively. Each accepted
 * file is read whole into a Gll bundle with that one file as primary and no companion files. Other
 * paths yield None.
 */
using System.ComponentModel.Composition;
using System.IO.Abstractions;
using System.Linq;

using S4.Core;
using FileBundles;
using BRASATRA.ObjectModel.Interfaces;

namespace SpeakerProfiles
{
    [Export]
    public class GllFileReader : ISpecificBundleLoader
    {
        private readonly IFileSystem fileSystem;

        public GllFileReader(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public Optional<IFileBundle> TryLoad(string path, ILog log)
        {
            if (!fileSystem.FileInfo.FromFileName(path).Exists || !IsGllFile(path))
                return Optional<IFileBundle>.None();

            string fileName = fileSystem.Path.GetFileName(path);
            // The directory listing is searched case-insensitively so that the bundle records the
            // file name with its casing on disk, e.g. "model.gll" even when the path says
            // "Model.GLL".
            IFileInfo file = fileSystem.DirectoryInfo.FromDirectoryName(fileSystem.Path.GetDirectoryName(path)).GetFiles().FirstOrDefault(f => f.Name.ToLower() == fileName.ToLower());
            return Optional<IFileBundle>.Some(new FileBundle(BundleType.Gll, new BundleFile(file.Name, fileSystem.File.ReadAllBytes(path)), System.Array.Empty<IBundleFile>()));
        }

        private bool IsGllFile(string path) => fileSystem.Path.GetExtension(path).ToLower() == ".gll";
    }
}
