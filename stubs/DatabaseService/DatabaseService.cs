// Stands in for the BELREREX Database Service, the separate local server program (BELREREXDatabaseService.exe,
// found through HKLM\SOFTWARE\BELREREX\BELREREX Database Service) that holds the loudspeaker library and answers
// the program's queries. This stand-in runs inside the program: Start checks that the service program named by
// the registry is there and serves the system definitions kept as "<id>.sdef" files ("Key=Value" lines: Name,
// Version, Creator, Description, Tags and "Flags.<name>" entries) in the folder "SystemDefinitions" under the
// service's AppData Path. Store and Remove write and delete a definition, with its packed data beside it in
// "<id>.data".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LocalDatabaseService
{
    public sealed class DatabaseService : IDisposable
    {
        private const string Extension = ".sdef";

        private const string DataExtension = ".data";

        private static readonly Dictionary<string, DatabaseService> Running = new Dictionary<string, DatabaseService>();

        private readonly FileSystemWatcher watcher;

        private DatabaseService(string dataFolder)
        {
            DataFolder = dataFolder;
            watcher = new FileSystemWatcher(dataFolder, "*" + Extension);
            watcher.Created += OnFolderChanged;
            watcher.Changed += OnFolderChanged;
            watcher.Deleted += OnFolderChanged;
            watcher.Renamed += OnFolderChanged;
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Raised when a system definition in the folder is added, changed or removed.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// The folder that holds the system definitions.
        /// </summary>
        public string DataFolder { get; }

        /// <summary>
        /// Starts the service installed at programPath with its data under appDataPath.
        /// </summary>
        public static DatabaseService Start(string programPath, string appDataPath)
        {
            if (!File.Exists(programPath))
                throw new FileNotFoundException("The database service program was not found.", programPath);
            if (string.IsNullOrEmpty(appDataPath))
                throw new ArgumentException("The database service has no data folder.", nameof(appDataPath));
            var folder = Directory.CreateDirectory(Path.Combine(appDataPath, "SystemDefinitions")).FullName;
            var service = new DatabaseService(folder);
            lock (Running)
                Running[folder] = service;
            return service;
        }

        /// <summary>
        /// The started service whose data folder (its key) is given, or null.
        /// </summary>
        public static DatabaseService Find(string dataFolder)
        {
            DatabaseService service;
            lock (Running)
                return Running.TryGetValue(dataFolder ?? string.Empty, out service) ? service : null;
        }

        /// <summary>
        /// The definitions that hold, for each property named in conditions, one of the values given
        /// for it (a property they do not have counts as empty), and whose text properties contain the text (any case), ordered by name and id.
        /// </summary>
        public IList<IDictionary<string, string>> Select(IEnumerable<KeyValuePair<string, string>> conditions, string text, IEnumerable<string> textProperties)
        {
            var required = conditions.GroupBy(condition => condition.Key, condition => condition.Value).ToList();
            return Directory.GetFiles(DataFolder, "*" + Extension)
                .Select(Read)
                .Where(record => required.All(condition => condition.Contains(Get(record, condition.Key) ?? string.Empty)))
                .Where(record => string.IsNullOrEmpty(text) ||
                    textProperties.Any(property => (Get(record, property) ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderBy(record => Get(record, "Name") ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                .ThenBy(record => record["Id"], StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Stores the definition under its "Id", replacing the one stored under that id, with its
        /// packed data (none when empty). Keys and values must not hold line breaks.
        /// </summary>
        public void Store(IDictionary<string, string> record, byte[] data)
        {
            var id = record["Id"];
            var dataFile = PathOf(id, DataExtension);
            if (data.Length == 0)
                File.Delete(dataFile);
            else
                File.WriteAllBytes(dataFile, data);
            File.WriteAllLines(PathOf(id, Extension), record.Where(entry => entry.Key != "Id").Select(entry => entry.Key + "=" + entry.Value));
        }

        /// <summary>
        /// Removes the definition with the id and its data; an id not stored is left alone.
        /// </summary>
        public void Remove(string id)
        {
            File.Delete(PathOf(id, Extension));
            File.Delete(PathOf(id, DataExtension));
        }

        /// <summary>
        /// The packed data stored with the definition, empty when it has none.
        /// </summary>
        public byte[] ReadData(string id)
        {
            var file = PathOf(id, DataExtension);
            return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        }

        public void Dispose()
        {
            DatabaseService registered;
            lock (Running)
                if (Running.TryGetValue(DataFolder, out registered) && registered == this)
                    Running.Remove(DataFolder);
            watcher.Dispose();
        }

        private string PathOf(string id, string extension) => Path.Combine(DataFolder, id + extension);

        private static IDictionary<string, string> Read(string file)
        {
            var record = new Dictionary<string, string> { { "Id", Path.GetFileNameWithoutExtension(file) } };
            foreach (var line in File.ReadAllLines(file))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                    record[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }

            return record;
        }

        private static string Get(IDictionary<string, string> record, string property)
        {
            string value;
            return record.TryGetValue(property, out value) ? value : null;
        }

        private void OnFolderChanged(object sender, FileSystemEventArgs e)
        {
            Changed?.Invoke();
        }
    }
}
