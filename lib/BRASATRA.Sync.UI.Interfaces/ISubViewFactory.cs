namespace BRASATRA.Sync.UI.Interfaces
{
    public interface ISubViewFactory
    {
        ISubView CreateSubView();
    }
}
