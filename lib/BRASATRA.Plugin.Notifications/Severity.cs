namespace BRASATRA.Plugin.Notifications
{
    public enum Severity
    {
        Success,
        Info,
        Warning,
        Error,
        InProgress,
    }
}
