namespace BRASATRA.Sync.UI.Interfaces
{
    public interface IPaginationViewFactory
    {
        IPaginationView CreatePaginationView();
    }
}
