/*
 * Keeps a live list of driver applications announced by files ending in .driver in one directory.
 * The constructor resolves and probes the directory, starts a FileSystemWatcher on it and feeds
 * every existing file through OnCreated. From then on, the created, changed, deleted and renamed
 * handlers parse or drop entries in a concurrent dictionary keyed by file name. Each time an entry
 * is added, replaced or removed, ApplicationsChanged is raised with the current values. OnCreated
 * and OnChanged hand off to each other depending on whether the name is already known, so either
 * event works for a new or an existing file.
 */
namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.ServerDiscovery;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;


    public sealed class DriverDiscovery :
        IDriverApplicationSource
    {
        private const string DriverFileExtension = "driver";
        private readonly string directory;
        private readonly Action<string> log;
        /// <summary>
        /// Keyed by the file name without its directory; watcher callbacks can run on thread-pool
        /// threads while callers read Applications.
        /// </summary>
        private readonly IDictionary<string, DriverApplication> applications = new ConcurrentDictionary<string, DriverApplication>();
        private readonly FileSystemWatcher watcher;


        /// <summary>
        /// path is treated as a file path and only its directory is watched, so for
        /// C:\Drivers\list.txt the folder C:\Drivers is used.
        /// </summary>
        public DriverDiscovery(string path, Action<string> log = null)
        {
            this.log = log ?? ((_) => { });

            try
            {
                this.directory = Path.GetDirectoryName(path);

                if (this.directory == null)
                {
                    // A null directory, as for a root path, is routed into the catch below, so
                    // both null and invalid paths surface as InvalidOperationException.
                    throw new ArgumentException();
                }
            }
            catch (ArgumentException)
            {
                throw new InvalidOperationException(string.Format("Can not access directory {0}. Does it exist?", path));
            }

            string error;

            if (!CanAccessDirectory(this.directory, out error))
            {
                throw new InvalidOperationException(string.Format("Could not access discovery directory '{0}'.{2}{1}", this.directory, error, Environment.NewLine));
            }

            var watcher = new FileSystemWatcher(this.directory);
            this.watcher = watcher;

            watcher.Changed += this.OnChanged;
            watcher.Deleted += this.OnDeleted;
            watcher.Created += this.OnCreated;
            watcher.Renamed += this.OnRenamed;

            // Raising starts before the initial scan, so a file that appears during the scan is
            // still seen; if it is handled twice, the second pass goes through OnChanged and just
            // replaces the entry.
            watcher.EnableRaisingEvents = true;

            // The scan reuses OnCreated with a synthetic Created event, so each existing driver
            // file that parses raises ApplicationsChanged once.
            foreach (var file in Directory.GetFiles(this.directory))
            {
                this.OnCreated(this, new FileSystemEventArgs(WatcherChangeTypes.Created, this.directory, Path.GetFileName(file)));
            }
        }


        public IEnumerable<DriverApplication> Applications
        {
            get
            {
                return this.applications.Values;
            }
        }


        private void OnCreated(object sender, FileSystemEventArgs args)
        {
            if (!IsDriverFile(args.Name))
            {
                return;
            }

            // A file seen before is parsed again as a change rather than skipped.
            if (this.applications.ContainsKey(args.Name))
            {
                this.OnChanged(sender, args);
                return;
            }

            // A file that fails to parse is left out and raises nothing; it is tried again on its
            // next change event.
            if (!this.TryParseApplication(this.ReadLines(args.FullPath).ToArray(), out var application))
            {
                return;
            }

            this.applications[args.Name] = application;

            this.RaiseApplicationsChanged();
        }


        private bool TryParseApplication(IList<string> lines, out DriverApplication application)
        {
            application = null;

            if (lines.Count < 3)
            {
                this.log("Invalid driver id file: missing lines");
                return false;
            }

            var displayName = lines[0];
            // Only the first two parts are used: localhost:5000 gives host localhost and port
            // 5000, a:1:2 gives port 1, and a line without ':' fails below.
            var address = lines[1].Split(':');

            if (address.Length < 2)
            {
                this.log(string.Format("Invalid driver id file - invalid adress ('{0}')", lines[1]));
                return false;
            }

            var hostName = address[0];

            if (!int.TryParse(address[1], out var port))
            {
                this.log(string.Format("Invalid driver id file - invalid port ('{0}')", address[1]));
                return false;
            }

            var vendorName = lines.Count > 3 ? lines[2] : string.Empty;
            var description = lines.Count > 4 ? lines[3] : string.Empty;

            application = new DriverApplication
            {
                DisplayName = displayName,
                HostName = hostName,
                Port = port,
                Description = description,
                VendorName = vendorName
            };

            return true;
        }


        private static bool IsDriverFile(string fileName)
        {
            // Case-sensitive match on the text after the last dot: a.driver passes, while a.Driver
            // and a.driver.bak do not; a name with no dot passes only if it is exactly driver.
            return fileName.Split('.').Last() == DriverDiscovery.DriverFileExtension;
        }


        private void OnDeleted(object sender, FileSystemEventArgs args)
        {
            // Non-driver files and files that never parsed are never keys, so their deletions are
            // ignored here and raise no event.
            if (!this.applications.ContainsKey(args.Name))
            {
                return;
            }

            this.applications.Remove(args.Name);

            this.RaiseApplicationsChanged();
        }


        private void OnRenamed(object sender, RenamedEventArgs args)
        {
            // A rename is a delete of the old name followed by a create of the new one, so
            // renaming a.driver to a.txt removes the entry and renaming a.txt to a.driver adds
            // one.
            this.OnDeleted(sender, new FileSystemEventArgs(WatcherChangeTypes.Deleted, this.directory, args.OldName));
            this.OnCreated(sender, args);
        }


        private void OnChanged(object sender, FileSystemEventArgs args)
        {
            // Changes to unknown files, including ones that failed to parse before, are treated as
            // creations, which also applies the extension filter.
            if (!this.applications.ContainsKey(args.Name))
            {
                this.OnCreated(sender, args);
                return;
            }

            DriverApplication driverApplication;

            // If the new contents do not parse, the last good entry stays in place and no event is
            // raised.
            if (!this.TryParseApplication(this.ReadLines(args.FullPath).ToArray(), out driverApplication))
            {
                return;
            }

            this.applications[args.Name] = driverApplication;

            this.RaiseApplicationsChanged();
        }


        /// <summary>
        /// Each pass decrements attempts and tries to read the whole file. Only IOException is
        /// caught and retried at once, which covers a file still locked by its writer and
        /// FileNotFoundException. With the default of 10, the tenth failure logs and returns an
        /// empty array, and any other exception leaves the method.
        /// </summary>
        private IEnumerable<string> ReadLines(string path, int attempts = 10)
        {
            string[] result = null;

            while (result == null)
            {
                attempts--;

                try
                {
                    result = File.ReadAllLines(path).ToArray();
                }
                catch (IOException exception)
                {
                    Console.WriteLine(exception);
                }

                if (attempts == 0)
                {
                    this.log(string.Format("Can not access file '{0}'", path));
                    result = new string[0];
                }
            }

            return result;
        }


        private void RaiseApplicationsChanged()
        {
            // Listeners run on whichever thread handled the file event, which for watcher events
            // is a thread-pool thread.
            if (this.ApplicationsChanged == null)
            {
                return;
            }

            // Listeners receive a snapshot of the Values collection, taken when the event is raised.
            this.ApplicationsChanged(this.Applications);
        }


        public event Action<IEnumerable<DriverApplication>> ApplicationsChanged;


        /// <summary>
        /// Listing the folder is used as a probe that it exists and may be read (Mono reads no
        /// access control lists).
        /// </summary>
        private static bool CanAccessDirectory(string path, out string error)
        {
            error = string.Empty;

            try
            {
                Directory.GetFiles(path);
                return true;
            }
            catch (UnauthorizedAccessException unauthorized)
            {
                error = string.Format("It looks like you do not have access to the discovery folder.{1}The system message was: '{0}'", unauthorized.Message, Environment.NewLine);
                return false;
            }
            catch (DirectoryNotFoundException notFound)
            {
                error = string.Format("{0} does not exist.", notFound.Message);
                return false;
            }
            catch (Exception exception)
            {
                error = exception.Message;
                return false;
            }
        }
    }
}
