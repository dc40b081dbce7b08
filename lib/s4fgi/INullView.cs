namespace s4fgi
{
    /// <summary>The empty secondary-properties view; <see cref="GetControl"/> is the toolkit's control.</summary>
    public interface INullView
    {
        object GetControl();
    }
}
