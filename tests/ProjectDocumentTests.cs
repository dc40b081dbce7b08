using System;
using System.IO;
using System.Linq;
using Licensing;
using Xunit;

namespace Tests
{
    public class ProjectDocumentTests
    {
        [Fact]
        public void SavedProjectOpensWithItsSettings()
        {
            string file = Path.Combine(Path.GetTempPath(), "hp-project-" + Guid.NewGuid().ToString("N") + ".s4p");
            using (var saved = new ShellTests.Shell())
            using (var opened = new ShellTests.Shell())
            {
                SoundScene scene = saved.Scene;
                scene.Temperature = scene.Temperature + 3.5;
                scene.EarHeightStanding = scene.EarHeightSitting + 0.45;
                scene.Author = "Author " + file.Length;
                Assert.True(scene.IsModified);

                // MainForm.SaveProject: the header bag, then the project appended as binary.
                var bag = new Persistence2.PropertyStore();
                bag.SetValue("TELVETIXFocusProjectVersion", "4.0");
                bag.Save(file);
                scene.Save(bag, "Project");
                bag.Save(file, Persistence2.PropertyStore.SaveFormat.Binary, true);

                // MainForm.LoadProject: the header string names the version, the bag follows it.
                Persistence2.PropertyStore read;
                using (var reader = new BinaryReader(File.OpenRead(file)))
                {
                    var header = new Persistence2.PropertyStore();
                    header.Deserialize(reader.ReadString());
                    Assert.Equal("4.0", header.GetValue("TELVETIXFocusProjectVersion", "0.0"));
                    read = Persistence2.PropertyStore.ReadFrom(reader);
                }
                opened.Scene.Load(read, "Project");

                Assert.Equal(scene.Temperature, opened.Scene.Temperature);
                Assert.Equal(scene.EarHeightStanding, opened.Scene.EarHeightStanding);
                Assert.Equal(scene.Author, opened.Scene.Author);
                Assert.Empty(read.Diagnostics.MissingComponents);
                Assert.True(scene.CreateProjectSnapshot().ContentEquals(opened.Scene.CreateProjectSnapshot()));
            }
            File.Delete(file);
        }

        private class PluginData : BRASATRA.Plugin.Persistence.IPersistentData
        {
            public byte[] Data { get; set; }
        }

        [Fact]
        public void MissingPluginDataNamesItsSourceAndKeepsTheRest()
        {
            var store = new Persistence2.PropertyStore();
            byte[] kept = Guid.NewGuid().ToByteArray();
            store.SetValue("Src.PluginPersistentData.eq", kept);
            var lost = new PluginData { Data = new byte[] { 7 } };
            var data = new PersistentDataDictionary { { "eq", new PluginData() }, { "delay", lost } };

            data.LoadPersistentData(store, "Src", "Left array");

            Assert.Equal(kept, data["eq"].Data);
            Assert.Equal(new byte[] { 7 }, lost.Data);
            var entry = Assert.Single(store.Diagnostics.MissingComponents);
            Assert.Equal("Left array", entry.Subject);
        }
    }
}
