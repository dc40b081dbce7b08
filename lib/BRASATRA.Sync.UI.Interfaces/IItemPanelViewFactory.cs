namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// Creates the panel that shows one library item in the list.
    /// </summary>
    public interface IItemPanelViewFactory
    {
        IItemPanelView CreateView();
    }
}
