using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
        /// Started with the database service that README "Run" sets up, the main window opens with its tool
        /// windows, each under its caption, and menu, and closing it ends the start.
        /// </summary>
        [Fact]
        public void StartOpensTheMainWindowWithItsToolWindowsAndClosesIt()
        {
            var windows = new List<string>();
            var captions = new Dictionary<string, string>();
            int menus = 0;
            EventHandler inspect = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || menus > 0) return;
                windows.AddRange(Find<DockPanel>(main).Contents.Select(content => content.DockHandler.GetPersistStringCallback()));
                foreach (IDockContent content in Find<DockPanel>(main).Contents)
                    captions[content.DockHandler.GetPersistStringCallback()] = content.DockHandler.TabText;
                menus = main.MainMenu.Items.Count;
                // The start sets the mapping's sources and areas on the new project, which leaves it modified.
                SoundScene.Current.SnapshotProject();
                main.Close();
            };
            RunMainWindow(inspect);

            Assert.Subset(new HashSet<string>(windows), new HashSet<string> { "TopView", "ProjectProperties", "ObjectProperties", "GlobalFilter", "Filter", "Levels", "SideView" });
            // The bottom dock's tabs, each titled by its window's caption.
            foreach (string window in new[] { "Levels", "FrequencyResponse", "TimeOfArrival", "Distribution" })
                Assert.False(string.IsNullOrEmpty(captions[window]), window);
            Assert.True(menus > 0);
            Assert.Null(StaticState.MainWindow);
        }

        /// <summary>Starts the program with the database service that README "Run" sets up and the newsletter prompt off, calling idle while it runs.</summary>
        internal static void RunMainWindow(EventHandler idle)
        {
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"))).FullName;
            string program = Path.Combine(root, "BELREREXDatabaseService.exe");
            File.WriteAllText(program, string.Empty);
            string[] names = { DatabaseServiceHost.ExecutablePathValue, DatabaseServiceHost.AppDataPathValue };
            object[] saved = names.Select(name => Registry.GetValue(DatabaseServiceHost.ServiceRegistryKey, name, null)).ToArray();
            Registry.SetValue(DatabaseServiceHost.ServiceRegistryKey, names[0], program);
            Registry.SetValue(DatabaseServiceHost.ServiceRegistryKey, names[1], root);
            var settings = BRASATRA.Focus.Properties.Settings.Default;
            bool newsletter = settings.ShowFormNewsletterRegistration;
            settings.ShowFormNewsletterRegistration = false;
            Application.Idle += idle;
            try
            {
                Startup.RunApplication(new[] { "App.exe" }, new DatabaseServiceHost(new bbbl(), new RegistryValueGetter(), new bbbj()));
            }
            finally
            {
                Application.Idle -= idle;
                settings.ShowFormNewsletterRegistration = newsletter;
                settings.Save();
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
