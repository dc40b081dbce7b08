namespace s4gco
{
    /// <summary>Makes modal host windows for views: fixed, vertically resizable or resizable.</summary>
    public interface IModalHostControllerFactory
    {
        IModalHostController Create(ModalHostSettings settings);

        IModalHostController CreateWindow(ModalHostSettings settings);

        IModalHostController CreateToolWindow(ModalHostSettings settings);
    }
}
