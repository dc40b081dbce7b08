using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Ui;
using BRASATRA.Sync.UI.Interfaces;
using Geometry;
using Microsoft.Win32;
using S4.GUI.WinForms.ExtendedControls;
using s4sy;
using s4syno;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library browser over the database service stand-in, wired as the select-system dialog's
    /// session factory wires it.
    /// </summary>
    public class LibraryServiceTests : IDisposable
    {
        private const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\BELREREX\BELREREX Database Service";

        private readonly string root = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));

        private readonly List<IDisposable> owned = new List<IDisposable>();

        private static readonly string[] Names = { "ExecutablePath", "AppData Path" };

        private readonly object[] settings = Names.Select(name => Registry.GetValue(Key, name, null)).ToArray();

        private ILocalServer server;
        private IFlagFilter flags;
        private IItemPropertySearch creators;
        private ISearchSettings search;
        private IPagination pagination;
        private IPageItems page;
        private ISelection selection;
        private ILocalServerState state;
        private IStandardQueryFactory queries;

        public LibraryServiceTests()
        {
            var library = Directory.CreateDirectory(Path.Combine(root, "data", "SystemDefinitions")).FullName;
            var systems = new[] { ("Alpha", "Acme", "Loudspeaker"), ("Bravo", "Bolt", "Subwoofer"), ("Charlie", "Acme", "Loudspeaker"),
                ("Delta", "Bolt", "Loudspeaker"), ("Echo", "Acme", "Loudspeaker"), ("Foxtrot", "Cirrus", "Loudspeaker") };
            foreach (var (name, creator, type) in systems)
                File.WriteAllLines(Path.Combine(library, name.ToLower() + ".sdef"),
                    new[] { "Name=" + name, "Creator=" + creator, "Version=1.0", "Flags.soundSourceType=" + type });
        }

        public void Dispose()
        {
            foreach (var item in Enumerable.Reverse(owned)) item.Dispose();
            // The machine's own settings come back.
            using (var key = Registry.LocalMachine.CreateSubKey(Key.Substring(Key.IndexOf('\\') + 1)))
                for (var i = 0; i < 2; i++)
                    if (settings[i] == null) key.DeleteValue(Names[i], false); else key.SetValue(Names[i], settings[i]);
            Directory.Delete(root, true);
        }

        [Fact]
        public void StartsTheServiceAndListsTheFirstPage()
        {
            Start(true);

            Assert.True(server.IsAvailable());
            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Delta" }, page.Items.Select(item => item.Name));
            Assert.Equal(2, pagination.PageCount);
        }

        [Fact]
        public void SearchesByText()
        {
            Start(true);
            var box = (SearchTermBoxView)new SearchStateFactory(new SearchTermBoxViewFactory()).CreateModelViewBinding(search).CurrentValue;
            owned.Add(box);

            box.SearchTerm = "ECH";

            Assert.Equal(new[] { "Echo" }, page.Items.Select(item => item.Name));
            Assert.Equal(1, pagination.PageCount);
        }

        [Fact]
        public void FiltersByFlagAndManufacturer()
        {
            Start(true);
            // As the change-system dialog presets the sub-array flags before their check box exists.
            flags.AddFlag(new Flag("soundSourceType", "Loudspeaker"));
            var checkBox = new FlagCheck();
            new ItemListFactory().CreateItemSelectionSync(new[] { new Flag("soundSourceType", "Loudspeaker") }, flags, checkBox);
            Assert.True(checkBox.IsChecked);
            var view = (SubView)new SearchFactory(server, queries, new SubViewFactory()).CreateFlagFilterPresenter(flags, creators, state).View;
            owned.Add(view);
            var combo = view.Controls.OfType<ComboBox>().Single();

            // Bolt's only loudspeaker is Delta; Bravo is a subwoofer.
            Assert.Equal(new[] { "Acme", "Bolt", "Cirrus" }, combo.Items.Cast<string>().Skip(1));
            combo.SelectedIndex = 2;

            Assert.Equal(new[] { "Delta" }, page.Items.Select(item => item.Name));

            checkBox.Check(false);
            Assert.Equal(new[] { "Bravo", "Delta" }, page.Items.Select(item => item.Name));
        }

        [Fact]
        public void PagesForwardAndBack()
        {
            Start(true);
            var view = (PaginationView)new PagerFactory(new PaginationViewFactory()).CreatePaginationViewBinder(pagination).CurrentView;
            owned.Add(view);

            view.HandleKeyDown(new KeyEventArgs(Keys.Next));
            Assert.Equal(new[] { "Echo", "Foxtrot" }, page.Items.Select(item => item.Name));
            Assert.Equal(2, view.CurrentPage);

            view.HandleKeyDown(new KeyEventArgs(Keys.Prior));
            Assert.Equal("Alpha", page.Items.First().Name);
        }

        [Fact]
        public void KeepsTheSelectedItemInViewAndDropsItWhenFilteredOut()
        {
            Start(true);
            var foxtrot = queries.CreateForFilters(new Dictionary<string, string>(), "Foxtrot", new string[0]);
            selection.SelectItem(server.Execute(foxtrot).Single());

            search.SearchText = "";
            Assert.Equal(2, pagination.CurrentPage);
            Assert.Contains("Foxtrot", page.Items.Select(item => item.Name));

            search.SearchText = "Alpha";
            Assert.Empty(selection.SelectedItems);
            Assert.Equal(1, pagination.CurrentPage);
        }

        [Fact]
        public void RemovedDefinitionsLeaveTheRemainingRowsRebuiltOnTheUiThread()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            var ui = new AreaSettingsUiTests.QueueContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                UiDispatcher.CaptureUiContext();
                Start(true);
                var rebuiltOn = new List<int>();
                page.ItemsChanged += () => rebuiltOn.Add(Thread.CurrentThread.ManagedThreadId);
                var removed = new[] { "Bravo", "Delta" }.Select(name => server.Execute(queries.CreateForFilters(new Dictionary<string, string>(), name, new string[0])).Single());
                new Licensing.ItemTransmitter(server, new CommandObjectFactory(), new Licensing.VersionInfoDialogPresenter(new LibraryTests.MessageBoxes()), new LibraryTests.MessageBoxes()).SendItems(removed.ToList());

                // The service's change notices reach the list through the UI thread's queue.
                var remaining = new[] { "Alpha", "Charlie", "Echo", "Foxtrot" };
                for (int i = 0; i < 100 && !page.Items.Select(item => item.Name).SequenceEqual(remaining); i++) { Thread.Sleep(50); ui.Pump(); }
                Assert.Equal(remaining, page.Items.Select(item => item.Name));
                Assert.NotEmpty(rebuiltOn);
                Assert.All(rebuiltOn, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void ShowsTheServerNotAvailableMessage()
        {
            Start(false);
            new SearchFactory(server, queries, new SubViewFactory()).CreateFlagFilterPresenter(flags, creators, state);
            var list = new ItemViewFactory(new PagerFactory(new PaginationViewFactory()), new ListViewFactory(), new NoPanels(), new NoPanels())
                .CreateItemListController(selection, state, pagination, page, new QueryFactory(queries).CreateItemPageLocator(server, flags, creators, search, pagination));
            var view = (Control)list.ViewModel;
            owned.Add(view);

            Assert.False(server.IsAvailable());
            Assert.Contains(Path.Combine(root, "BELREREXDatabaseService.exe"), server.Location);
            Assert.True(state.IsFaulted);
            Assert.Equal(BRASATRA.Sync.UI.WinForms.Properties.Resources.ErrorMessage_ServerIsNotAvailable,
                view.Controls.Find("_labelMessage", false).Single().Text);
        }

        /// <summary>
        /// As DatabaseServiceHost.Stop: the paths from the registry, the configuration, the server;
        /// then the session as ServerFilterStateFactory.Create builds it.
        /// </summary>
        private void Start(bool installed)
        {
            var program = Path.Combine(root, "BELREREXDatabaseService.exe");
            if (installed) File.WriteAllText(program, string.Empty);
            Registry.SetValue(Key, "ExecutablePath", program);
            Registry.SetValue(Key, "AppData Path", Path.Combine(root, "data"));
            var registry = new RegistryValueGetter();
            var executable = registry.GetValue(Key, "ExecutablePath").Value;
            var config = new LocalServerConfigFactory().Create(Path.GetDirectoryName(executable), Path.GetFileName(executable), registry.GetValue(Key, "AppData Path").Value);
            server = new LocalServerFactory().Create(config);
            owned.Add(server);

            queries = new LocalQueryServer(new Product());
            flags = new FlagFilterFactory().CreateFlagFilter(new Flag[0]);
            var count = new ItemCountFactory().CreateFilteredCount();
            creators = new PropertyFilterFactory().CreateItemPropertySearch("Creator");
            search = new SearchQueryFactory().CreateSearchSettings(new[] { "Name", "Version", "Creator", " Description", "Tags" });
            pagination = new PaginationFactory().CreatePagination(count);
            page = new SearchResultsFactory().CreatePageItems();
            var stateFactory = new ServerStateFactory(server);
            var query = new ViewFactory(queries, server, stateFactory).CreateQueryForFilteredItems(flags, creators, search, pagination);
            var locator = new QueryFactory(queries).CreateItemPageLocator(server, flags, creators, search, pagination);
            selection = new ItemSetCreator().GetPrimarySelection();
            state = stateFactory.CreateLocalServerState();
            owned.Add(state);
            owned.Add(new BindingFactory().CreateFilteredListBinding(new SubscriptionFactory(), new SynchronizerFactory(), flags, creators,
                search, pagination, page, query, locator, selection, state, count));
        }

        /// <summary>
        /// The flag filter's check box (002's flag filter view).
        /// </summary>
        private class FlagCheck : IFlagSelectionState
        {
            public event Action StateChanged;
            public object ViewHost => this;
            public bool IsChecked { get; set; }
            public void Check(bool on) { IsChecked = on; StateChanged(); }
        }

        private class Product : IProductInfo
        {
            public string LocalServerKey => string.Empty;
            public string CustomizationName => "Test";
            public string CustomizationVersion => "1";
        }

        /// <summary>
        /// The item panels (002's speaker item panels) are not needed to see the message.
        /// </summary>
        private class NoPanels : IItemPanelControllerFactory, IItemPanelPropertyProvider
        {
            public int ItemHeight => 40;
            public IItemPanelController CreateItemPanelController(IQueryResult item, ISelection selectedItems) => throw new InvalidOperationException(item.Name);
        }
    }
}
