namespace BRASATRA.Plugin.Notifications
{
    public interface INotification
    {
        string Message { get; }
        string Details { get; }
        Severity Severity { get; }
    }
}
