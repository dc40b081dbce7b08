namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms chart panel that the container registers for s4fgi.IChartPanel (WindsorAppContainer.RegisterGuiFramework); the interface has no members.
    /// </summary>
    public class ChartPanel : s4fgi.IChartPanel
    {
    }
}
