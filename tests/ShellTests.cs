using System;
using System.IO;
using System.Windows.Forms;
using Licensing;
using Xunit;

namespace Tests
{
    public class ShellTests
    {
        /// <summary>The scene, undo history and container built as MainForm's constructor builds them; the
        /// container registers everything (ResolveRoot needs the WinForms view factories, not in the tree).</summary>
        internal sealed class Shell : IDisposable
        {
            public readonly SoundScene Scene;
            public readonly Persistence2.UndoHistory History;
            public readonly AudioCoverage.WindsorAppContainer Container;
            public readonly SystemDefinitionConverter Converter;

            public Shell()
            {
                s4dti.ThemeManager.SetThemeLoader(new ThemeLoader());
                var primary = new ObservableValue();
                IProjectSettings product = ActiveRendererProvider.GetRenderer();
                string dir = Path.Combine(Path.GetTempPath(), "hp-shell");
                s4sy.ILocalServer localServer = new s4syno.LocalServer(new s4syno.LocalServerConfig(dir, "none.exe", dir));
                var server = new s4syno.LocalQueryServer(new ProductInfo(product, localServer));
                var converter = Converter = new SystemDefinitionConverter();
                var service = new SystemDefinitionService(server, localServer, converter);
                Scene = new SoundScene(primary, new ZoneLayout(), new FormHost(), new ReceiverCollection(), service, new PlaneCollection(), product.ProductIcon, new ViewFactory3(product));
                History = new Persistence2.UndoHistory { GetState = Scene.CreateProjectSnapshot, SetState = Scene.LoadProject };
                var legend = new ChartRangeManager(product, s4dti.ThemeManager.CurrentTheme);
                Container = new AudioCoverage.WindsorAppContainer(ServiceLocator.GetContainer(), s4dti.ThemeManager.CurrentTheme, Scene, History, new ChangeNotifyingFlag(), primary, new ObservableValue(), new ObservableValue(), legend, Scene.AudienceZoneManager, new ToolStripStatusLabel(), () => { }, Scene.RenderWorker, Scene.MappingWorker, product, localServer, new LogoPanel(), server, converter, service, new ActionForwarder(kind => { }));
                Container.RegisterAll();
            }

            public void Dispose() { Container.Dispose(); }
        }

        [Fact]
        public void ContainerHandsPluginsTheUndoHistoryOfTheProject()
        {
            using (var shell = new Shell())
            {
                var plugins = shell.Container.GetContainer().Resolve<BRASATRA.Plugin.UndoHistory.IUndoHistory>();
                double before = shell.Scene.Temperature;
                plugins.CreateRestorePoint("1.0", "start");
                shell.Scene.Temperature = before + 4;
                plugins.CreateRestorePoint("1.0", "warmer");

                shell.History.Undo();
                Assert.Equal(before, shell.Scene.Temperature);
                Assert.True(shell.History.CanRedo);
                shell.History.Redo();
                Assert.Equal(before + 4, shell.Scene.Temperature);
            }
        }
    }
}
