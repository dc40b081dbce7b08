namespace FileDialogs
{
    /// <summary>
    /// Gives access to the three panels of the editor layout.
    /// </summary>
    public interface IPanelProvider
    {
        IControlSurface GetLeftPanel();
        IControlSurface GetCenterPanel();
        IControlSurface GetRightPanel();
    }
}
