namespace s4fgwi
{
    /// <summary>The Windows Forms group view factory; the contract has no members.</summary>
    public class WinFormsGroupViewFactory : s4fgi.GroupViewFactory
    {
    }
}
