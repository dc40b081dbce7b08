namespace s4fgwi
{
    /// <summary>Makes the contents of the window that moves the active sound sources (s4fgi.IMoveSourcesView), a new one on every call.</summary>
    public class WinFormsMoveSourcesViewFactory : s4fgi.IMoveSourcesViewFactory
    {
        public s4fgi.IMoveSourcesView CreateView()
        {
            return new MoveSourcesView();
        }
    }
}
