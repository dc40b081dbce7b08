namespace BRASATRA.ObjectModel.Logging
{
    /// <summary>
    /// How bad a <see cref="LogEntry"/> is.
    /// </summary>
    public enum LogEntryType
    {
        Error,
        Warning
    }
}
