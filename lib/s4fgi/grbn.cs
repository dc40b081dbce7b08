namespace s4fgi
{
    public enum grbn
    {
        Standard,
        _5x,
        SplayAngle,
    }
}
