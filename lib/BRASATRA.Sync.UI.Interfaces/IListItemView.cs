namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// The panel of one item in the list.
    /// </summary>
    public interface IListItemView
    {
        object ViewHost { get; }
    }
}
