namespace BRASATRA.ObjectModel.Logging
{
    /// <summary>
    /// One entry of an <see cref="BRASATRA.ObjectModel.Interfaces.ILog"/>: its kind, the resource key of its message (for example
    /// "BRASATRA.FormatSpecs.NoValidFileBundleUnderPath"), what it is about (a file name) and
    /// further details.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(LogEntryType type, string messageKey, string subject, string details)
        {
            Type = type;
            MessageKey = messageKey;
            Subject = subject;
            Details = details;
        }

        public LogEntryType Type { get; }

        public string MessageKey { get; }

        public string Subject { get; }

        public string Details { get; }
    }
}
