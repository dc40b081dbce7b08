namespace s4fgwi
{
    /// <summary>Makes the progress bars below the views (s4fgi.IProgressBarView), a new one on every call.</summary>
    public class WinFormsProgressBarFactory : s4fgi.IProgressBarViewFactory
    {
        public s4fgi.IProgressBarView CreateView()
        {
            return new ProgressBarView();
        }
    }
}
