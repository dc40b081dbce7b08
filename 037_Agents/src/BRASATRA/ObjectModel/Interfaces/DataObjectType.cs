namespace BRASATRA.ObjectModel.Interfaces
{
    public enum DataObjectType : int
    {
        AutoRefresh = 0,
        ManualRefresh = 1,
        /// <summary>
        /// No DataObject state machine exists for this value; its constructor throws.
        /// </summary>
        SyncStream = 2,
        AsyncStream = 3,
        /// <summary>
        /// 039's names: a data object refreshed by its agent, and a plain stream its writer bumps.
        /// </summary>
        DataObject = AutoRefresh,
        StandardObject = AsyncStream
    }
}
