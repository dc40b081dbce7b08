namespace s4dtg
{
    /// <summary>
    /// A mouse button or wheel turn as a 2-D view reports it (022's MouseButtonMap calls it epho, 020
    /// DragInfo).
    /// </summary>
    public enum EventClickMouseButton
    {
        None,
        Left,
        Right,
        Middle,
        WheelUp,
        WheelDown,
    }
}
