namespace s4fgi
{
    public enum ViewMode
    {
        Start,
        Middle,
        End,
    }
}
