namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms result view factory that the container registers for s4fgi.IResultViewFactory (WindsorAppContainer); the interface has no members.
    /// </summary>
    public class WinFormsResultViewFactory : s4fgi.IResultViewFactory
    {
    }
}
