namespace s4fgwi
{
    /// <summary>
    /// Makes the Windows Forms auto-splay window (AutoSplayView) for a line array; it stands beside its caller in 002
    /// because the window lists 002's receiver sites.
    /// </summary>
    public class WinFormsAutoSplayViewFactory : s4fgi.AutoSplayViewFactory
    {
        public s4fgi.ChartViewModel CreateView()
        {
            return new AutoSplayView();
        }
    }
}
