namespace BRASATRA.Sync.UI.Interfaces
{
    public interface IListViewFactory
    {
        IListView CreateListView();
    }
}
