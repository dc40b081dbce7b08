namespace BRASATRA.Sync.UI.Interfaces
{
    public interface ISearchTermBoxViewFactory
    {
        ISearchTermBoxView CreateSearchTermBoxView();
    }
}
