namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms GUI commands that the container registers for s4fgi.IGuiCommands (WindsorAppContainer.RegisterGuiFramework); the interface has no members.
    /// </summary>
    public class GuiCommands : s4fgi.IGuiCommands
    {
    }
}
