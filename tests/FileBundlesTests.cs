using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Cryptography;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.ObjectModel.Logging;
using FileBundles;
using s4lo;
using SpeakerProfiles;
using Xunit;

namespace Tests
{
    public class FileBundlesTests
    {
        internal class ListLog : ILog
        {
            public readonly List<LogEntry> Entries = new List<LogEntry>();
            public void AddEntry(LogEntry entry) => Entries.Add(entry);
        }

        internal static string WriteFile(string name, byte[] content)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        private static BundleFinder Finder(int loaders)
        {
            var fileSystem = new FileSystem();
            return new BundleFinder(fileSystem, Enumerable.Range(0, loaders).Select(i => new GllFileReader(fileSystem)).ToArray());
        }

        [Fact]
        public void FindsBundleInFolderAndHashesItsContent()
        {
            byte[] content = { 3, 1, 4, 1, 5 };
            string path = WriteFile("Model.gll", content);

            var found = Finder(1).FindBundle(path, new ListLog());
            Assert.True(found.HasValue);
            Assert.Equal(BundleType.Gll, found.Value.Kind);
            Assert.Equal("Model.gll", found.Value.PrimaryFile.FileName);

            var hasher = new BundleHasher();
            string hash = hasher.ComputeHash(found.Value);
            Assert.Equal(new Geometry.Base32Codec().Decode(SHA256.Create().ComputeHash(content)), hash);
            Assert.Equal(hash, hasher.ComputeHash(Finder(1).FindBundle(path, new ListLog()).Value));

            // Extra files count by content, in any order; a changed extra file changes the hash.
            var primary = new BundleFile("a.spk", content);
            var x = new BundleFile("x.dll", new byte[] { 9, 9 });
            var y = new BundleFile("y.dll", new byte[] { 9, 9, 0 });
            string withExtras = hasher.ComputeHash(new FileBundle(BundleType.Spk, primary, x, y));
            Assert.Equal(withExtras, hasher.ComputeHash(new FileBundle(BundleType.Spk, primary, y, x)));
            Assert.NotEqual(withExtras, hasher.ComputeHash(new FileBundle(BundleType.Spk, primary, x, new BundleFile("y.dll", new byte[] { 9, 8, 0 }))));
        }

        [Fact]
        public void FinderLogsMissingFileAndRejectsTwoClaims()
        {
            var log = new ListLog();
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gll");
            Assert.False(Finder(1).FindBundle(missing, log).HasValue);
            var entry = Assert.Single(log.Entries);
            Assert.Equal(LogEntryType.Error, entry.Type);
            Assert.Equal(LogMessages.NoValidFileBundleUnderPath, entry.MessageKey);
            Assert.Equal(missing, entry.Subject);

            Assert.False(Finder(1).FindBundle(WriteFile("Model.spk", new byte[] { 1 }), log).HasValue);
            Assert.Throws<InvalidOperationException>(() => Finder(2).FindBundle(WriteFile("Model.gll", new byte[] { 1 }), log));

            var error = Assert.Throws<ArgumentException>(() => new FileBundle(BundleType.Gll, new BundleFile("a.gll", new byte[0]), new BundleFile("b", new byte[0]), null));
            Assert.Contains("position 1", error.Message);
        }

        [Fact]
        public void WrappedSystemDefinitionIsStoredAndReadBack()
        {
            var bundle = new FileBundle(BundleType.Spk, new BundleFile("main.spk", new byte[] { 1, 2, 3 }),
                new BundleFile("driver.dll", new byte[] { 4, 5 }), new BundleFile("logo.png", new byte[] { 6 }));
            ISystemDefinitionWrapper wrapper = new WrapperFactory().CreateWrapperFromBundle(bundle);

            var store = new BinaryStore();
            ColorServices.Write(wrapper, store, "System", new SaveState());
            var loaded = new BinaryStore();
            loaded.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);

            SystemDefinitionWrapper.RegisterType();
            var read = (ISystemDefinitionWrapper)ColorServices.Read(loaded, "System", new LoadState());
            Assert.Equal(bundle.PrimaryFile.Data, read.Data);
            Assert.Equal(bundle.AdditionalFiles.ToDictionary(f => f.FileName, f => f.Data), read.Dependencies);
        }
    }
}
