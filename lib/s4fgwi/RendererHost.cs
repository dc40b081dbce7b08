namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms renderer host that the container registers for s4fgi.IRendererHost (WindsorAppContainer.RegisterGuiFramework); the interface has no members.
    /// </summary>
    public class RendererHost : s4fgi.IRendererHost
    {
    }
}
