namespace FileDialogs
{
    /// <summary>
    /// Creates the three kinds of modal host window.
    /// </summary>
    public interface ModalHostFactoryBase
    {
        IModalHostView CreateModalHost();
        IModalHostView CreateVerticallyResizableHost();
        IModalHostView CreateResizableHost();
    }
}
