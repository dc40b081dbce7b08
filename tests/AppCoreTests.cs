using System;
using System.IO;
using System.Linq;
using System.Text;
using Persistence2;
using Xunit;

namespace Tests
{
    public class AppCoreTests
    {
        [Fact]
        public void ProjectFileKeepsHeaderValuesAndAttachments()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".proj");
            var image = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            try
            {
                // The header string first, then the binary store appended behind it, as the project save does.
                var bag = new PropertyStore();
                bag.SetValue("Version", "4.0");
                bag.Save(path);
                bag.SetValue("Width", 12.25);
                bag.SetValue("Count", 7);
                bag.SetValue("Flag", true);
                bag.PutValue("Image", image);
                bag.PutValue("Notes", "text attachment");
                bag.Save(path, PropertyStore.SaveFormat.Binary, true);

                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    var header = new PropertyStore();
                    header.Deserialize(reader.ReadString());
                    Assert.Equal("4.0", header.GetValue("Version", "0.0"));

                    var loaded = PropertyStore.ReadFrom(reader);
                    Assert.Equal(12.25, loaded.GetValue("Width", 0.0));
                    Assert.Equal(7, loaded.GetValue("Count", 0));
                    Assert.True(loaded.GetValue("Flag", false));
                    Assert.Equal(image, loaded.ReadValue("Image", new byte[0]));
                    Assert.Equal("text attachment", loaded.ReadValue("Notes", ""));
                    Assert.False(loaded.Exists("__AttachmentCount"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StoreFallsBackToDefaultsAndRejectsUnknownFormat()
        {
            var bag = new PropertyStore();
            bag.SetValue("Name", "abc");
            Assert.Equal(1.5, bag.GetValue("Name", 1.5));
            Assert.Equal(3, bag.GetValue("Missing", 3));
            Assert.Equal(2.5, PropertyStore.ParseDouble("2,5"));
            bag.Write("View", "Zoom", 4);
            Assert.Equal(4, bag.GetValue("View.Zoom", 0));

            using (var reader = new BinaryReader(new MemoryStream(new byte[] { 9 })))
            {
                Assert.Null(PropertyStore.ReadFrom(reader));
            }
        }

        [Fact]
        public void UndoAndRedoRestoreSnapshots()
        {
            var bag = new PropertyStore();
            var history = new UndoHistory { GetState = () => bag.Compress(false), SetState = bag.Decompress };
            for (var value = 1; value <= 3; value++)
            {
                bag.SetValue("Value", value);
                history.Start();
            }

            Assert.False(history.CanRedo);
            history.Undo();
            Assert.Equal(2, bag.GetValue("Value", 0));
            history.Undo();
            Assert.Equal(1, bag.GetValue("Value", 0));
            Assert.False(history.CanUndo);
            history.Redo();
            Assert.Equal(2, bag.GetValue("Value", 0));

            // A new change drops what could still be redone.
            bag.SetValue("Value", 9);
            history.Start();
            Assert.False(history.CanRedo);
            history.Undo();
            Assert.Equal(2, bag.GetValue("Value", 0));
        }

        [Fact]
        public void UndoHistoryKeepsFifteenSteps()
        {
            var bag = new PropertyStore();
            var history = new UndoHistory { GetState = () => bag.Compress(false), SetState = bag.Decompress };
            for (var value = 0; value < 20; value++)
            {
                bag.SetValue("Value", value);
                history.Start();
            }

            var undos = 0;
            while (history.CanUndo)
            {
                history.Undo();
                undos++;
            }
            Assert.Equal(14, undos);
            Assert.Equal(20 - 15, bag.GetValue("Value", -1));
        }
    }
}
