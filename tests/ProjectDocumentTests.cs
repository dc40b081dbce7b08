using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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

        /// <summary>
        /// Runs the steps on the started program's main window; a question it asks (save changes?) is answered No.
        /// </summary>
        internal static void OnStartedProgram(Action<MainForm> steps)
        {
            Exception failure = null;
            bool done = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && form.Modal);
                Button no = dialog?.Controls.OfType<Button>().FirstOrDefault(button => button.Text == "No");
                if (no != null) no.PerformClick(); else dialog?.Close();
            };
            EventHandler run = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || done) return;
                done = true;
                timer.Start();
                try
                {
                    steps(main);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                SoundScene.Current.SnapshotProject();
                main.Close();
            };
            try
            {
                StartupTests.RunMainWindow(run);
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Null(failure);
        }

        internal static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>Types a value into a box of the Project properties and presses Enter.</summary>
        private static void Edit(MainForm main, string box, string text)
        {
            object panel = Field(main, "_projectProperties");
            var textBox = (TextBox)Field(panel, box);
            textBox.Text = text;
            Call(panel, "OnTextBoxLeave", textBox, null);
        }

        private static void Undo(MainForm main) => Call(main, "OnUndoClicked", null, null);

        private static void Redo(MainForm main) => Call(main, "OnRedoClicked", null, null);

        [Fact]
        public void ProjectSavedAsOpensAgainAsItWasSaved()
        {
            string file = Path.Combine(Path.GetTempPath(), "hall-" + Guid.NewGuid().ToString("N") + ".fc3");
            OnStartedProgram(main =>
            {
                Edit(main, "textBoxTitle", "Hall A");
                Edit(main, "textBoxAuthor", "Tester");
                Edit(main, "textBoxTemperature", "25");
                // The side view's "Insert receiver" puts it on the area under the click.
                var container = ((AudioCoverage.WindsorAppContainer)Field(main, "_container")).GetContainer();
                IEditableItem area = container.Resolve<IObservableSeries<IGroupNode2>>(ComponentKeys.GenericConfigKey).Items.Single().Members.Single();
                container.Resolve<IPositionUpdater>().AddShape(new S4.Core.Point3D(30, 0, 1.2), new S4.Core.Point2D(0, 0), area);
                NumberedPoint saved = SoundScene.Current.Receivers.Single();
                Call(main, "SaveProject", file);
                Call(main, "OnNewProjectClicked", null, null);
                Assert.Empty(SoundScene.Current.Receivers);

                Call(main, "OpenProject", file);

                SoundScene scene = SoundScene.Current;
                Assert.Equal(new object[] { "Hall A", "Tester", 25.0 }, new object[] { scene.Title, scene.Author, scene.Temperature });
                NumberedPoint receiver = scene.Receivers.Single();
                Assert.Equal(new[] { saved.OriginX, saved.OriginY, saved.Z }, new[] { receiver.OriginX, receiver.OriginY, receiver.Z });
                Assert.Same(scene.AudienceZones.Single().Geometry.GetArea(0), receiver.Model);
                Assert.Equal(file, scene.FilePath);
                Assert.StartsWith("[" + Path.GetFileName(file) + "]", main.Text);
            });
            File.Delete(file);
        }

        [Fact]
        public void VerticalSectionPlaneOpensWhereItWasSaved()
        {
            var planes = new PlaneCollection();
            planes.Add(new LineElement(3, 0, 3, 10));
            var store = new Persistence2.PropertyStore();
            planes.Save(store, "Planes");
            var loaded = new PlaneCollection();
            loaded.Load(store, "Planes");
            LineElement plane = loaded.Planes.Single();
            Assert.Equal(new[] { 3.0, 0, 3, 10 }, new[] { plane.StartX, plane.StartY, plane.EndX, plane.EndY });
        }

        [Fact]
        public void RefusedProjectFileLeavesTheChangesUnsaved()
        {
            string file = Path.Combine(Path.GetTempPath(), "old-" + Guid.NewGuid().ToString("N") + ".fc3");
            var header = new Persistence2.PropertyStore();
            header.SetValue("TELVETIXFocusProjectVersion", "1.0");
            using (var writer = new BinaryWriter(File.Create(file)))
                writer.Write(header.Serialize());
            OnStartedProgram(main =>
            {
                Edit(main, "textBoxAuthor", "Tester");

                Call(main, "OpenProject", file);

                Assert.Equal(new object[] { "Tester", true }, new object[] { SoundScene.Current.Author, SoundScene.Current.IsModified });
            });
            File.Delete(file);
        }

        [Fact]
        public void EditAfterAnUnreadableProjectFileIsMarkedAndUndone()
        {
            string file = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N") + ".fc3");
            File.WriteAllText(file, "notes");
            OnStartedProgram(main =>
            {
                Call(main, "OpenProject", file);

                Edit(main, "textBoxAuthor", "Tester");
                Assert.Contains("*]", main.Text);
                Undo(main);
                Assert.Equal("", SoundScene.Current.Author);
            });
            File.Delete(file);
        }

        [Fact]
        public void ProjectStatusShowsTheProjectsMessages()
        {
            // The dialog is made with its message list and shown; the call returns once the helper's timer closes it.
            // With two line arrays, each hung above its system's height limit.
            OnStartedProgram(main =>
            {
                LineArrayTests.Place(main, LineArrayTests.Definition + "ConnectorCondition=;AboveUpperLimit;1\n");
                LineArrayTests.Place(main, LineArrayTests.Definition + "ConnectorCondition=;AboveUpperLimit;1\n");
                Call(main, "OnShowProjectStatusClicked", null, null);
            });
        }

        [Fact]
        public void UndoAndRedoStepThroughTheEdits()
        {
            OnStartedProgram(main =>
            {
                SoundScene scene = SoundScene.Current;
                Edit(main, "textBoxAuthor", "Tester");
                Edit(main, "textBoxTemperature", "25");

                Undo(main);
                Undo(main);
                Assert.Equal(new object[] { "", 20.0, false }, new object[] { SoundScene.Current.Author, SoundScene.Current.Temperature, SoundScene.Current.IsModified });
                Redo(main);
                Redo(main);
                Assert.Equal(new object[] { "Tester", 25.0, true }, new object[] { SoundScene.Current.Author, SoundScene.Current.Temperature, SoundScene.Current.IsModified });
            });
        }

        [Fact]
        public void NewProjectIsUntitledAndUnmodified()
        {
            OnStartedProgram(main =>
            {
                // The project of the start is untouched.
                Assert.False(SoundScene.Current.IsModified);
                Edit(main, "textBoxAuthor", "Tester");

                Call(main, "OnNewProjectClicked", null, null);

                Assert.Equal(new object[] { "", "", false }, new object[] { SoundScene.Current.Author, SoundScene.Current.FilePath, SoundScene.Current.IsModified });
                Assert.DoesNotContain("*", main.Text.Substring(0, main.Text.IndexOf(']')));
            });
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
