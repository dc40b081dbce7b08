using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.ObjectModel.Logging;

namespace Persistence2
{
    /// <summary>
    /// What a store's readers found missing while a project was read from it: one entry per component whose data the
    /// store lacked (a sound source without the data a plugin saved for it; the entry's Subject names it). The project
    /// is read on; the caller shows the list afterwards.
    /// </summary>
    public class LoadDiagnostics : ILog
    {
        private readonly List<LogEntry> entries = new List<LogEntry>();

        public void AddEntry(LogEntry entry)
        {
            entries.Add(entry);
        }

        public IEnumerable<LogEntry> MissingComponents => entries;
    }
}
