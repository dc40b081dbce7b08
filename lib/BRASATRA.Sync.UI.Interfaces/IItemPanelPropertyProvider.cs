namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// What the list needs to know of the item panels.
    /// </summary>
    public interface IItemPanelPropertyProvider
    {
        /// <summary>
        /// The height of one item's panel.
        /// </summary>
        int ItemHeight { get; }
    }
}
