using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using Licensing;
using s4sy;
using s4syno;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Importing system definition files into the library, as MainForm's "Import system definition" runs it.
    /// </summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>The local library server and the program's container, built as MainForm builds them.</summary>
        internal sealed class Library : IDisposable
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));
            public readonly ILocalServer Server;
            public readonly LocalQueryServer Queries;
            public readonly SystemDefinitionService Definitions;
            public readonly SoundScene Scene;
            public readonly AudioCoverage.WindsorAppContainer Container;

            public Library()
            {
                Directory.CreateDirectory(Root);
                File.WriteAllText(Path.Combine(Root, "service.exe"), string.Empty);
                Server = new LocalServerFactory().Create(new LocalServerConfig(Root, "service.exe", Path.Combine(Root, "data")));
                FileBundles.SystemDefinitionWrapper.RegisterType();
                s4dti.ThemeManager.SetThemeLoader(new ThemeLoader());
                var product = ActiveRendererProvider.GetRenderer();
                Queries = new LocalQueryServer(new ProductInfo(product, Server));
                Definitions = new SystemDefinitionService(Queries, Server, new SystemDefinitionConverter());
                var primary = new ObservableValue();
                Scene = new SoundScene(primary, new ZoneLayout(), new FormHost(), new ReceiverCollection(), Definitions, new PlaneCollection(), product.ProductIcon, new ViewFactory3(product));
                Container = new AudioCoverage.WindsorAppContainer(ServiceLocator.GetContainer(), s4dti.ThemeManager.CurrentTheme, Scene, new Persistence2.UndoHistory(), new ChangeNotifyingFlag(), primary,
                    new ObservableValue(), new ObservableValue(), new ChartRangeManager(product, s4dti.ThemeManager.CurrentTheme), Scene.AudienceZoneManager, new ToolStripStatusLabel(), () => { },
                    Scene.RenderWorker, Scene.MappingWorker, product, Server, new LogoPanel(), Queries, new SystemDefinitionConverter(), Definitions, new ActionForwarder(kind => { }));
                Container.RegisterAll();
            }

            public T Resolve<T>() => Container.GetContainer().Resolve<T>();

            public void Dispose()
            {
                Container.Dispose();
                Server.Dispose();
                Directory.Delete(Root, true);
            }
        }

        private readonly Library library = new Library();

        public void Dispose() => library.Dispose();

        [Fact]
        public void ImportStopsAtTheLicenceCheckAndNamesEveryRefusedFile()
        {
            // The stand-in licence authorizes no definition, so a well-formed definition is refused
            // as a corrupt file is, with the program's message, and the library stays empty.
            string good = Path.Combine(library.Root, "alpha.gll"), corrupt = Path.Combine(library.Root, "broken.gll");
            File.WriteAllText(good, "Manufacturer=Acme\nModel=Alpha\nVersion=2\nKind=LineArray\nBoxType=top;Top;hf\nLicence=Full\nComponent=Core;1.0;Full\n");
            File.WriteAllBytes(corrupt, new byte[] { 0, 255, 7 });

            var progress = new ProgressReporter();
            var messages = Import(progress, good, corrupt);

            string nl = Environment.NewLine;
            Assert.Equal(new[] { Strings.TitleFormImportSystemDefinitionsManual + ": " + Strings.ErrorIncompatibleSystemDefinitions + nl + "alpha.gll" + nl + "broken.gll" + nl + nl + Strings.ImportUpdateAndContactGllSuplier }, messages);
            Assert.Equal(2, progress.CompletedCount);
            Assert.Equal(0, library.Server.Execute(library.Queries.CreateForTotalCount()));
        }

        [Fact]
        public void LongFileListsShowFiveNamesAndTheCount()
        {
            var names = Enumerable.Range(1, 7).Select(i => Path.Combine(library.Root, "missing" + i + ".gll")).ToArray();
            string message = Import(new ProgressReporter(), names).Single();

            string nl = Environment.NewLine;
            string list = string.Join(nl, names.Take(5).Select(Path.GetFileName));
            Assert.Contains(nl + list + nl + "..." + nl + string.Format(Strings.NumberOfFilesFormat, 7) + nl + nl, message);
            Assert.DoesNotContain("missing6", message);
        }

        [Fact]
        public void DefinitionIsFoundInTheLibraryAndRemovedOnlyAfterConfirmation()
        {
            var alpha = Store("ALPHA1", "Alpha");
            Store("BRAVO1", "Bravo");
            var boxes = new MessageBoxes { Answer = FileDialogs.MessageResult.Cancel };
            var remover = new ItemTransmitter(library.Server, new CommandObjectFactory(), new VersionInfoDialogPresenter(boxes), boxes);
            Assert.True(library.Definitions.ListDocuments("ALPHA1").HasValue);

            remover.SendItems(new[] { alpha });
            Assert.True(library.Definitions.ListDocuments("ALPHA1").HasValue);
            boxes.Answer = FileDialogs.MessageResult.Ok;
            remover.SendItems(new[] { alpha });

            Assert.False(library.Definitions.ListDocuments("ALPHA1").HasValue);
            Assert.True(library.Definitions.ListDocuments("BRAVO1").HasValue);
            Assert.Contains(string.Format(Strings.RemoveSystemDefinitionsMessageBoxText, 1) + Environment.NewLine + Environment.NewLine + alpha.Creator + " " + alpha.Name, boxes.Shown[1]);

            // With the database service unreachable the removal ends in the program's database message.
            var offline = new LocalServerFactory().Create(new LocalServerConfig(library.Root, "missing.exe", library.Root));
            new ItemTransmitter(offline, new CommandObjectFactory(), new VersionInfoDialogPresenter(boxes), boxes).SendItems(new[] { alpha });
            Assert.StartsWith(Strings.CaptionBelrerexDatabaseService + ": " + Strings.ErrorBelrerexDatabaseServiceNotWorkingPropertly, boxes.Shown.Last());
        }

        [Fact]
        public void SelectDialogOffersNoDefinitionTheLicenceRefused()
        {
            // Stored as the import records a definition its licence check refused: the dialog lists
            // only definitions licensed for this product, so there is nothing to choose.
            var alpha = Store("ALPHA1", "Alpha");
            alpha.Flags[ActiveRendererProvider.GetRenderer().LicenseFileName] = "false";
            library.Server.Execute(new CommandObjectFactory().CreateUpdate(), alpha);
            string listMessage = null;
            bool? useEnabled = null;
            using (var controller = library.Resolve<ISourceFactory>().CreateController())
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    var controls = Application.OpenForms.Cast<Form>().SelectMany(All).ToList();
                    listMessage = controls.OfType<App.Ui.ItemListView>().Single().Controls.OfType<Label>().Single().Text;
                    useEnabled = controls.OfType<Button>().Single(button => button.Text == "Use").Enabled;
                    controls.OfType<Button>().Single(button => button.Text == "Cancel").PerformClick();
                };
                timer.Start();
                Assert.True(controller.GetResult().IsEmpty);
            }
            Assert.False(useEnabled);
            Assert.Equal(BRASATRA.Sync.UI.WinForms.Properties.Resources.NoItemsAvailable, listMessage);
            Assert.True(library.Definitions.ListDocuments("ALPHA1").HasValue);
        }

        private static IEnumerable<Control> All(Control control) => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));

        private IQueryResult Store(string id, string name)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes("Manufacturer=Acme\nModel=" + name + "\nVersion=2\nKind=LineArray\nBoxType=top;Top;hf\nLicence=Full\n");
            var item = new StandardItemFactory().CreateItem(id, new FileBundles.SystemDefinitionWrapper(data, new Dictionary<string, byte[]>()), "Acme", "2", FileBundles.KnownDataTypes.Gll, name, string.Empty, new string[0],
                new Dictionary<string, string> { { "filename", name + ".gll" }, { "soundSourceType", "Loudspeaker" }, { "hasExternals", "false" }, { "enableForSubArrays", "true" }, { "FocusCompatibilityV3_1_13", "true" } },
                new List<ItemTag>(), new[] { new StandardImageFactory().CreateImage(new System.Drawing.Bitmap(6, 3), System.Drawing.Imaging.ImageFormat.Png, name + "_Banner468", new[] { "banner" }) });
            library.Server.Execute(new CommandObjectFactory().CreateUpdate(), item);
            return item;
        }

        private List<string> Import(ProgressReporter progress, params string[] files)
        {
            var boxes = new MessageBoxes();
            var progressDialog = library.Resolve<IPairedProcessor<int>>().Create(progress);
            new FileImportRunner(files, library.Resolve<IKeyLookup>(), library.Definitions, new s4fgwi.WinFormsGuiFramework(), progress, progressDialog, boxes, new VersionInfoDialogPresenter(boxes)).ImportFiles();
            return boxes.Shown;
        }

        /// <summary>Message boxes are read instead of shown, so the test needs no one to close them.</summary>
        internal class MessageBoxes : FileDialogs.MessageBoxFactoryBase
        {
            public readonly List<string> Shown = new List<string>();
            public FileDialogs.MessageResult Answer = FileDialogs.MessageResult.Ok;

            public FileDialogs.MessageBoxDialogBase CreateMessageBox() => new Box(this);

            private class Box : FileDialogs.MessageBoxDialogBase
            {
                private readonly MessageBoxes boxes;
                public Box(MessageBoxes boxes) { this.boxes = boxes; }
                public FileDialogs.MessageButtonsKind Buttons { get; set; }
                public FileDialogs.MessageIconKind Icon { get; set; }
                public string Caption { get; set; }
                public string Text { get; set; }
                public FileDialogs.MessageResult Show() { boxes.Shown.Add(Caption + ": " + Text); return boxes.Answer; }
            }
        }
    }
}
