using System.IO;

namespace Licensing
{
    using System;

    /// <summary>
    /// Helper class that launches a Database Service.
    /// </summary>
    public class DatabaseServiceHost : ISimulationJob
    {
        /// <summary>
        /// Registry key read for the service's launch paths.
        /// </summary>
        internal const string ServiceRegistryKey =
            @"HKEY_LOCAL_MACHINE\SOFTWARE\BELREREX\BELREREX Database Service";

        internal const string ExecutablePathValue = "ExecutablePath";

        internal const string ProgramPathValue = "Program Path";

        internal const string AppDataPathValue = "AppData Path";

        /// <summary>
        /// The factory that builds the local database servers.
        /// </summary>
        private readonly s4syno.ILocalServerFactory localServerFactory;

        /// <summary>
        /// Function that reads an registry entry.
        /// </summary>
        private readonly Validation.RegistryValueGetter getValueFromRegistry;

        /// <summary>
        /// The server configuration factory.
        /// </summary>
        private readonly s4syno.ILocalServerConfigFactory localServerConfigFactory;

        /// <summary>
        /// Database server managed by this instance. Null if not loaded
        /// yet.
        /// </summary>
        private s4sy.ILocalServer result;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseServiceHost"/> class.
        /// </summary>
        /// <param name="localServerFactory">
        /// The factory that builds the local database servers.
        /// </param>
        /// <param name="getValueFromRegistry">
        /// Function that reads an registry entry.
        /// </param>
        /// <param name="localServerConfigFactory">
        /// the server configuration factory.
        /// </param>
        public DatabaseServiceHost(s4syno.ILocalServerFactory localServerFactory,Validation.RegistryValueGetter getValueFromRegistry,s4syno.ILocalServerConfigFactory localServerConfigFactory)
        {
            // All three dependencies are required; null arguments are rejected before any field is
            // set.
            Validation.ArgumentGuard.ThrowIfNullNamed(localServerFactory, "localServerFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(
                getValueFromRegistry,
                "getValueFromRegistry");
            Validation.ArgumentGuard.ThrowIfNullNamed(
                localServerConfigFactory,
                "localServerConfigFactory");

            this.localServerFactory = localServerFactory;
            this.getValueFromRegistry = getValueFromRegistry;
            this.localServerConfigFactory = localServerConfigFactory;
        }

        /// <summary>
        /// the local server. 
        /// </summary>
        public s4sy.ILocalServer Result {
            get
            {
                return this.result;
            }

            private set
            {
                this.result = value;
            }
        }

        /// <summary>
        /// Launches the database server.
        /// </summary>
        /// <exception cref="DatabaseServiceException">
        /// Thrown whenever the database service could not be loaded.
        /// </exception>
        public void Stop()
        {
            // Start-up order: read the paths from the registry, build a configuration, create the
            // server, and check whether it is running.
            DatabaseServiceHost.ServiceLaunchInfo launchInfo = this.GetLaunchInfo();

            var config = this.localServerConfigFactory.Create(
                launchInfo.DirectoryPath,
                launchInfo.FileName,
                launchInfo.AppDataPath);

            this.Result = this.localServerFactory.Create(config);

            // On success the server stays open in Result until Start disposes it.
            if (this.Result.IsAvailable())
            {
                return;
            }

            // On failure the splash screen is closed, so that it does not cover the error message,
            // and the message is shown while Result is still alive, because the message reads its
            // fields. Only then is the server disposed and the exception thrown.
            MainForm.Splash.Close();

            this.ShowStartupError();
            
            this.Result.Dispose();

            throw new DatabaseServiceException("The database service could not be loaded.");
        }

        /// <summary>
        /// Lets the server disconnect,
        /// </summary>
        public void Start()
        {
            // Throws if Stop has never assigned Result.
            this.Result.Dispose();
        }

        /// <summary>
        /// Gets the launch information of the database server.
        /// </summary>
        /// <returns>
        /// The file, directory and application data path of the database server.
        /// </returns>
        private ServiceLaunchInfo GetLaunchInfo()
        {
            // A full executable path takes precedence. Without it the directory comes from
            // "Program Path" and the file name is fixed.
            var executablePath = this.getValueFromRegistry.GetValue(
                ServiceRegistryKey,
                ExecutablePathValue);

            string directoryPath;
            string fileName;
            if (executablePath.HasValue)
            {
                directoryPath = Path.GetDirectoryName(executablePath.Value);
                fileName = Path.GetFileName(executablePath.Value);
            }
            else
            {
                directoryPath = this.getValueFromRegistry.GetValue(
                    ServiceRegistryKey,
                    ProgramPathValue).
                    Value;
                fileName = "BELREREXDatabaseService.exe";
            }

            // Read without a presence check; its value is used as is.
            var appDataPath = this.getValueFromRegistry.GetValue(
                ServiceRegistryKey,
                AppDataPathValue);

            return new ServiceLaunchInfo
            {
                FileName = fileName, DirectoryPath = directoryPath, AppDataPath = appDataPath.Value
            };
        }

        /// <summary>
        /// Displays a message about failed database connection.
        /// </summary>
        private void ShowStartupError()
        {
            // The text is the two server messages separated by a blank line.
            var message = ServiceLocator.GetCurrent().Create<s4gi.MessageBoxDialogBase>();
            message.Text = 
                this.Result.Error + Environment.NewLine +
                Environment.NewLine +
                this.Result.Location;

            message.Icon = s4gi.MessageIconKind.Critical;

            message.Caption = ActiveRendererProvider.GetRenderer().ProductName + " - Startup";
            message.Show();
        }

        /// <summary>
        /// Helper that describes how to launch the database server.
        /// </summary>
        private class ServiceLaunchInfo
        {
            private string fileName;
            private string directoryPath;
            private string appDataPath;

            /// <summary>
            /// Gets or sets the file name of the database server.
            /// </summary>
            internal string FileName {
                get {
                    return this.fileName;
                }
                set {
                    this.fileName = value;
                }
            }

            /// <summary>
            /// Gets or sets the directory of the database server.
            /// </summary>
            internal string DirectoryPath {
                get {
                    return this.directoryPath;
                }
                set {
                    this.directoryPath = value;
                }
            }

            /// <summary>
            /// Gets or sets the application data directory.
            /// </summary>
            internal string AppDataPath {
                get {
                    return this.appDataPath;
                }
                set {
                    this.appDataPath = value;
                }
            }
        }
    }
}
