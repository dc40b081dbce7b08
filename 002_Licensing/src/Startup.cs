/*
 * Starts the Windows Forms app: Main hands the command line and a database-backed job to
 * RunApplication, which may reset saved settings, shows a splash screen, initializes services and
 * runs the main window until it closes. Afterward it closes the splash, drains pending messages,
 * forces garbage collection and detaches its crash logger.
 */
using BRASATRA.Focus.GUI.WinForms.Properties;
using S4.GUI.WinForms.ExtendedControls;
using s4syno;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Geometry;

namespace Licensing
{
	internal static class Startup
	{
		[STAThread]
		internal static void Main()
		{
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			RunApplication(commandLineArgs, new DatabaseServiceHost(new LocalServerFactory(), new RegistryValueGetter(), new LocalServerConfigFactory()));
		}

		internal static void RunApplication(IEnumerable<string> args, ISimulationJob job)
		{
			AppDomain currentDomain = AppDomain.CurrentDomain;
			currentDomain.UnhandledException += OnUnhandledException;
			// An argument exactly equal to --reset-settings (case-sensitive) resets both settings
			// stores and saves them before any window is created.
			if (args.Any((string arg) => arg.Equals("--reset-settings")))
			{
				Settings.Default.Reset();
				MainForm.Settings2.Reset();
				MainForm.Settings2.Reset();
				MainForm.Settings2.ShouldUpgradeSettings = false;
				MainForm.Settings2.Save();
				MainForm.Settings2.Save();
				Startup.SettingsResetPending = false;
			}
			ThemeManager.SetThemeLoader(new ThemeLoader());
			MainForm.Splash = new SplashForm(ActiveRendererProvider.GetRenderer().ProductIconFile);
			if (MainForm.Splash != null)
			{
				MainForm.Splash.Show();
			}
			// DoEvents lets the splash paint before the slower service initialization below.
			UiDispatcher.CaptureUiContext();
			Application.DoEvents();
			if (MainForm.Splash != null)
			{
				MainForm.Splash.Visible = true;
			}
			StartupRegistrar.InitializeServices();
			if (Startup.SettingsResetPending)
			{
				MainForm.Settings2.Reset();
				MainForm.Settings2.Reset();
				MainForm.Settings2.ShouldUpgradeSettings = false;
				MainForm.Settings2.Save();
				MainForm.Settings2.Save();
				Startup.SettingsResetPending = false;
			}
			// If the MainForm constructor throws DatabaseServiceException, the message loop is
			// skipped but the splash is still closed and the cleanup below still runs; other
			// exceptions propagate.
			bool mainWindowCreated = true;
			try
			{
				StaticState.MainWindow = new MainForm(job);
			}
			catch (DatabaseServiceException)
			{
				mainWindowCreated = false;
			}
			if (mainWindowCreated)
			{
				Application.Run(StaticState.MainWindow);
				StaticState.ResetAll();
			}
			if (MainForm.Splash != null)
			{
				MainForm.Splash.Close();
			}
			// Pumps messages ten times at 50 ms intervals, about half a second, so the closing
			// splash's messages are processed.
			for (int i = 0; i < 10; i++)
			{
				Thread.Sleep(50);
				Application.DoEvents();
			}
			// The second collection frees objects released by the finalizers that ran in between.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			currentDomain.UnhandledException -= OnUnhandledException;
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = (Exception)e.ExceptionObject;
			// Appends to Error.log in the per-user local application data folder, writing local
			// time with milliseconds, the message and the stack trace.
			System.IO.StreamWriter streamWriter = System.IO.File.AppendText(Application.LocalUserAppDataPath + Path.DirectorySeparatorChar.ToString() + "Error.log");
			streamWriter.WriteLine(DateTime.Now.ToString() + "." + DateTime.Now.Millisecond + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
			streamWriter.Close();
		}

		public static bool SettingsResetPending { get; private set; }
	}
}
