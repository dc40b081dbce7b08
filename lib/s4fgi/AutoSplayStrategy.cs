namespace s4fgi
{
    public enum AutoSplayStrategy
    {
        Standard,
        _5x,
        SplayAngle,
    }
}
