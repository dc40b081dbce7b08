using System.ComponentModel.Composition;
using System.IO.Abstractions;
using System.Linq;

using S4.Core;
using S4.FormatSpecs;
using BRASATRA.ObjectModel.Interfaces;

namespace SpeakerProfiles
{
    [Export]
    public class GllFileReader : IFormatFileReader
    {
        private readonly IFileSystem fileSystem;

        public GllFileReader(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public Optional<ITransferFile> ReadGllFile(string path, ILog log)
        {
            // Returns empty for a missing path or a path whose extension is not .gll, in any
            // letter case.
            if (!fileSystem.FileInfo.FromFileName(path).Exists || !IsGllFile(path))
                return Optional<ITransferFile>.None();

            string fileName = fileSystem.Path.GetFileName(path);
            // Looks up the directory entry so the stored name keeps its on-disk casing, whatever
            // casing the path used.
            IFileInfo file = fileSystem.DirectoryInfo.FromDirectoryName(fileSystem.Path.GetDirectoryName(path)).GetFiles().FirstOrDefault(f => f.Name.ToLower() == fileName.ToLower());
            // The file is read through the given path, not through the matched entry.
            return Optional<ITransferFile>.Some(new TransferFile(TransferFileType.Gll, new TransferEntry(file.Name, fileSystem.File.ReadAllBytes(path)), System.Array.Empty<ITransferEntry>()));
        }

        private bool IsGllFile(string path) => fileSystem.Path.GetExtension(path).ToLower() == ".gll";
    }
}
