namespace s4fgi
{
    /// <summary>Creates the empty view the secondary-properties panel shows when nothing is selected.</summary>
    public interface INullViewFactory
    {
        INullView CreateView();
    }
}
