namespace BRASATRA.Plugin.UndoHistory
{
    /// <summary>
    /// The host's undo history as a plug-in sees it: each call records the state after a change.
    /// </summary>
    public interface IUndoHistory
    {
        void CreateRestorePoint(string version, string name);
    }
}
