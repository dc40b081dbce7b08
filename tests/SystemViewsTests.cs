using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Ui;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Sync.UI.Interfaces;
using s4sy;
using s4syno;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The select/change-system dialog's view, filled as its controllers fill it, over the library
    /// service stand-in and 046's models.
    /// </summary>
    public class SystemViewsTests : IDisposable
    {
        private static readonly (string Name, string Type, string SubArrays)[] Systems =
            { ("Alpha", "Loudspeaker", "true"), ("Bravo", "Subwoofer", "true"), ("Charlie", "Loudspeaker", "false"), ("Delta", "Loudspeaker", "true") };

        // The select dialog's flags (SelectSystemDefinitionController).
        private static readonly Flag[] SubArrayFlags =
            { new Flag("soundSourceType", "Loudspeaker"), new Flag("hasExternals", "false"), new Flag("enableForSubArrays", "true") };

        private readonly string root = Path.Combine(Path.GetTempPath(), "sysviews-" + Guid.NewGuid().ToString("N"));
        private readonly ILocalServer server;
        private readonly ISelection selection = new ItemSetCreator().GetPrimarySelection();
        private readonly IItemListController results;
        private readonly Form form = new Form { Width = 500, Height = 700 };
        private readonly ISelectSystemDefinitionView view = ((ISelectSystemDefinitionViewFactory)new SystemDefinitionSelectorViewFactory()).Create();
        private readonly IDisposable binding;

        public SystemViewsTests()
        {
            var library = Directory.CreateDirectory(Path.Combine(root, "data", "SystemDefinitions")).FullName;
            foreach (var system in Systems)
                File.WriteAllLines(Path.Combine(library, system.Name + ".sdef"), new[] { "Name=" + system.Name, "Creator=Acme", "Version=1.0",
                    "Flags.soundSourceType=" + system.Type, "Flags.hasExternals=false", "Flags.enableForSubArrays=" + system.SubArrays });
            File.WriteAllText(Path.Combine(root, "BELREREXDatabaseService.exe"), string.Empty);
            server = new LocalServerFactory().Create(new LocalServerConfigFactory().Create(root, "BELREREXDatabaseService.exe", Path.Combine(root, "data")));

            // The session as ServerFilterStateFactory.Create builds it.
            var queries = new LocalQueryServer(new Product());
            var flags = new FlagFilterFactory().CreateFlagFilter(new Flag[0]);
            var count = new ItemCountFactory().CreateFilteredCount();
            var creators = new PropertyFilterFactory().CreateItemPropertySearch("Creator");
            var search = new SearchQueryFactory().CreateSearchSettings(new[] { "Name", "Version", "Creator" });
            var pagination = new PaginationFactory().CreatePagination(count);
            var page = new SearchResultsFactory().CreatePageItems();
            var states = new ServerStateFactory(server);
            var state = states.CreateLocalServerState();
            var locator = new QueryFactory(queries).CreateItemPageLocator(server, flags, creators, search, pagination);
            binding = new BindingFactory().CreateFilteredListBinding(new SubscriptionFactory(), new SynchronizerFactory(), flags, creators, search, pagination, page,
                new ViewFactory(queries, server, states).CreateQueryForFilteredItems(flags, creators, search, pagination), locator, selection, state, count);

            // As the controllers fill the view.
            var panels = new ItemPanelViewFactory();
            results = new ItemViewFactory(new PagerFactory(new PaginationViewFactory()), new ListViewFactory(), new Panels(panels), panels)
                .CreateItemListController(selection, state, pagination, page, locator);
            view.ShowSearchTermFilterView(new SearchStateFactory(new SearchTermBoxViewFactory()).CreateModelViewBinding(search).CurrentValue);
            view.ShowPrefilterView(new SearchFactory(server, queries, new SubViewFactory()).CreateFlagFilterPresenter(flags, creators, state).View);
            view.ShowQueryResultView(results.ViewModel);
            view.ShowFlagFilterView(new ItemListFactory().CreateItemSelectionSync(SubArrayFlags, flags, new FlagFilterViewFactory().Create()).oxjm);
            ((Control)view.View).Dock = DockStyle.Fill;
            form.Controls.Add((Control)view.View);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            binding.Dispose();
            server.Dispose();
            Directory.Delete(root, true);
        }

        [Fact]
        public void ListsTheLibraryAndFiltersByTheFlagCheckBox()
        {
            Assert.Equal(Systems.Select(system => system.Name), Listed().Select(Name));

            var checkBox = (CheckBox)Find<FlagFilterView>(form).Single();
            checkBox.Checked = true;

            Assert.Equal(Systems.Where(system => system.Type == "Loudspeaker" && system.SubArrays == "true").Select(system => system.Name), Listed().Select(Name));
            checkBox.Checked = false;
            Assert.Equal(Systems.Length, Listed().Count());
        }

        [Fact]
        public void ClickSelectsAndDoubleClickChoosesTheItem()
        {
            IQueryResult chosen = null;
            results.ItemSelected += item => chosen = item;
            var used = 0;
            view.UseSelectedItems += () => used++;
            var panel = Listed().Single(listed => Name(listed) == "Charlie");

            Raise(panel, "OnClick");
            Assert.Equal("Charlie", selection.SelectedItems.Single().Name);
            Raise(panel, "OnDoubleClick");
            Assert.Equal("Charlie", chosen.Name);

            // Use answers only once the dialog has enabled it.
            var use = form.Controls.Find("_buttonUse", true).Cast<Button>().Single();
            use.PerformClick();
            view.EnableUseSelectedItems(true);
            use.PerformClick();
            Assert.Equal(1, used);
        }

        private IEnumerable<ItemPanelView> Listed() => Find<ItemPanelView>(form).OrderBy(panel => panel.Top);

        private static string Name(Control panel) => panel.Controls.Find("_labelName", true).Single().Text;

        private static IEnumerable<T> Find<T>(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(child => (child is T found ? new[] { found } : new T[0]).Concat(Find<T>(child)));

        private static void Raise(Control control, string method) =>
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// The item panels as 002's speaker item panels drive them: the name, selecting, choosing.
        /// </summary>
        private class Panels : IItemPanelControllerFactory
        {
            private readonly IItemPanelViewFactory views;
            public Panels(IItemPanelViewFactory views) { this.views = views; }
            public IItemPanelController CreateItemPanelController(IQueryResult item, ISelection selection) => new Panel(views.CreateView(), item, selection);
        }

        private class Panel : IItemPanelController
        {
            public Panel(IItemPanelView view, IQueryResult item, ISelection selection)
            {
                PanelValue = view;
                view.SetName(item.Name);
                view.Selected += () => selection.SelectItem(item);
                view.Chosen += () => SelectionRequested(item);
            }
            public object PanelValue { get; }
            public event Action<IQueryResult> SelectionRequested;
            public void SetSelected(bool selected) { }
            public void Dispose() { }
        }

        private class Product : IProductInfo
        {
            public string LocalServerKey => string.Empty;
            public string CustomizationName => "Test";
            public string CustomizationVersion => "1";
        }
    }
}
