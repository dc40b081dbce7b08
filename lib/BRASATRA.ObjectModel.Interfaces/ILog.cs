using BRASATRA.ObjectModel.Logging;

namespace BRASATRA.ObjectModel.Interfaces
{
    /// <summary>
    /// Collects what went wrong while loading (a file that holds no bundle, a model that fails to
    /// load), for the caller to show once the operation is done.
    /// </summary>
    public interface ILog
    {
        void AddEntry(LogEntry entry);
    }
}
