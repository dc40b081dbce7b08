namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms GUI host that the container registers for s4fgi.IGuiHost (WindsorAppContainer.RegisterGuiFramework); the interface has no members.
    /// </summary>
    public class GuiHost : s4fgi.IGuiHost
    {
    }
}
