using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Geometry;
using Licensing;
using Microsoft.Win32;
using s4syno;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's start, Startup.RunApplication, with its own steps.
    /// </summary>
    public class StartupTests
    {
        /// <summary>The database service as the start meets it when it cannot be loaded (DatabaseServiceHost.Stop after its message).</summary>
        private sealed class UnloadedService : ISimulationJob
        {
            public s4sy.ILocalServer Result => null;

            public void Start()
            {
            }

            public void Stop()
            {
                throw new DatabaseServiceException("The database service could not be loaded.");
            }
        }

        [Fact]
        public void ResetSettingsRestoresTheDefaultsAndAnUnloadedServiceSkipsTheMainWindow()
        {
            var settings = BRASATRA.Focus.Properties.Settings.Default;
            double frequency = double.Parse((string)settings.Properties["MappingSettingsFrequency"].DefaultValue, CultureInfo.InvariantCulture);
            settings.MappingSettingsFrequency = frequency * 2;
            settings.ShouldUpgradeSettings = true;
            settings.Save();

            Startup.RunApplication(new[] { "App.exe", "--reset-settings" }, new UnloadedService());

            settings.Reload();
            Assert.Equal(frequency, settings.MappingSettingsFrequency);
            Assert.False(settings.ShouldUpgradeSettings);
            Assert.Null(StaticState.MainWindow);
            Assert.True(MainForm.Splash.IsDisposed);
        }
    
        /// <summary>
        /// The program, started with --reset-settings under its own configuration file and a HOME of its own, saves its settings
        /// where its next start reads them, and that start opens its main window with what it reads (Mono saves unset texts blank).
        /// </summary>
        [Fact]
        public void ResetSettingsAreSavedAndTheNextStartReadsThem()
        {
            string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"))).FullName;
            string saved = null;
            bool ended = false;
            WithDatabaseService(() =>
            {
                using (Process program = StartProgram(home, "--reset-settings"))
                {
                    for (int i = 0; i < 600 && !(saved ?? string.Empty).Contains("</configuration>"); i++)
                    {
                        Thread.Sleep(100);
                        string file = Directory.GetFiles(home, "user.config", SearchOption.AllDirectories).FirstOrDefault();
                        saved = file == null ? null : File.ReadAllText(file);
                    }
                    program.Kill();
                }
                using (Process program = StartProgram(home, string.Empty))
                {
                    ended = program.WaitForExit(20000);
                    if (!ended) program.Kill();
                }
            });
            Directory.Delete(home, true);
            Assert.Matches("name=\"ShouldUpgradeSettings\" serializeAs=\"String\">\\s*<value>False</value>", saved);
            Assert.False(ended);
        }

        private static Process StartProgram(string home, string arguments)
        {
            var start = new ProcessStartInfo("mono", "App.exe " + arguments) { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            return Process.Start(start);
        }

        /// <summary>
        /// Started with the database service that README "Run" sets up, the main window opens with its tool
        /// windows, each under its caption, and menu, and closing it ends the start.
        /// </summary>
        [Fact]
        public void StartOpensTheMainWindowWithItsToolWindowsAndClosesIt()
        {
            var windows = new List<string>();
            var captions = new Dictionary<string, string>();
            int menus = 0;
            var texts = new List<string>();
            EventHandler inspect = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || menus > 0) return;
                windows.AddRange(Find<DockPanel>(main).Contents.Select(content => content.DockHandler.GetPersistStringCallback()));
                foreach (IDockContent content in Find<DockPanel>(main).Contents)
                    captions[content.DockHandler.GetPersistStringCallback()] = content.DockHandler.TabText;
                menus = main.MainMenu.Items.Count;
                texts.AddRange(main.MainMenu.Items.OfType<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>()).Select(item => item.Text));
                main.Close();
            };
            RunMainWindow(inspect);

            Assert.Subset(new HashSet<string>(windows), new HashSet<string> { "TopView", "ProjectProperties", "ObjectProperties", "GlobalFilter", "Filter", "Levels", "SideView" });
            // The bottom dock's tabs, each titled by its window's caption.
            foreach (string window in new[] { "Levels", "FrequencyResponse", "TimeOfArrival", "Distribution" })
                Assert.False(string.IsNullOrEmpty(captions[window]), window);
            Assert.True(menus > 0);
            // The File and Edit items read as written for the user, not as their member names.
            Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "Save as...", "Properties" });
            Assert.Null(StaticState.MainWindow);
        }

        /// <summary>The started main window shows its menu strip, banner and mapping toolbar each in its own area.</summary>
        [Fact]
        public void MenuStripBannerMappingToolbarAndDockWindowsDoNotCoverEachOther()
        {
            var areas = new List<System.Drawing.Rectangle>();
            bool stripBehind = false;
            EventHandler inspect = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || areas.Count > 0) return;
                ToolStrip mapping = StaticState.MappingToolbar.MappingToolStrip;
                foreach (Control control in new Control[] { main.MainMenu, main.Controls["_panelLogo"], mapping })
                    areas.Add(main.RectangleToClient(control.RectangleToScreen(control.ClientRectangle)));
                // The auto-hide strip fills the dock panel (clipped to its edges on .NET, not under Mono): it lies behind the dock windows.
                DockPanel dock = Find<DockPanel>(main);
                stripBehind = dock.Controls.GetChildIndex(dock.Controls.OfType<AutoHideStripBase>().Single()) == dock.Controls.Count - 1;
                SoundScene.Current.SnapshotProject();
                main.Close();
            };
            RunMainWindow(inspect);

            Assert.Equal(3, areas.Count);
            Assert.All(areas, area => Assert.True(area.Height > 0));
            Assert.False(areas[0].IntersectsWith(areas[1]) || areas[1].IntersectsWith(areas[2]) || areas[0].IntersectsWith(areas[2]), string.Join(" ", areas));
            Assert.True(stripBehind);
        }

        /// <summary>Starts the program with the database service that README "Run" sets up and the newsletter prompt off (kept off through the first start's upgrade step), calling idle while it runs.</summary>
        internal static void RunMainWindow(EventHandler idle)
        {
            var settings = BRASATRA.Focus.Properties.Settings.Default;
            bool newsletter = settings.ShowFormNewsletterRegistration, upgrade = settings.ShouldUpgradeSettings;
            // The start's upgrade step (a first start) would bring the saved values back, newsletter on: it is done already.
            settings.ShouldUpgradeSettings = false;
            settings.ShowFormNewsletterRegistration = false;
            Application.Idle += idle;
            try
            {
                WithDatabaseService(() => Startup.RunApplication(new[] { "App.exe" }, new DatabaseServiceHost(new LocalServerFactory(), new RegistryValueGetter(), new LocalServerConfigFactory())));
            }
            finally
            {
                Application.Idle -= idle;
                settings.ShowFormNewsletterRegistration = newsletter;
                settings.ShouldUpgradeSettings = upgrade;
                settings.Save();
            }
        }

        /// <summary>Runs the step with the database service's values that README "Run" sets (its program and data folder), then puts the old values back.</summary>
        private static void WithDatabaseService(Action step)
        {
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"))).FullName;
            string program = Path.Combine(root, "BELREREXDatabaseService.exe");
            File.WriteAllText(program, string.Empty);
            string[] names = { DatabaseServiceHost.ExecutablePathValue, DatabaseServiceHost.AppDataPathValue };
            object[] saved = names.Select(name => Registry.GetValue(DatabaseServiceHost.ServiceRegistryKey, name, null)).ToArray();
            Registry.SetValue(DatabaseServiceHost.ServiceRegistryKey, names[0], program);
            Registry.SetValue(DatabaseServiceHost.ServiceRegistryKey, names[1], root);
            try
            {
                step();
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(DatabaseServiceHost.ServiceRegistryKey.Substring("HKEY_LOCAL_MACHINE\\".Length)))
                    for (int i = 0; i < names.Length; i++)
                        if (saved[i] == null) key.DeleteValue(names[i], false); else key.SetValue(names[i], saved[i]);
                Directory.Delete(root, true);
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(found => found != null);
        }
    }
}
