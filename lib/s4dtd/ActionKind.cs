namespace s4dtd
{
    /// <summary>
    /// The kind of input a behaviour of a 2-D view answers to.
    /// </summary>
    public enum ActionKind
    {
        Hover,
        LeftClick,
        LeftDrag,
        RightClick,
        RightButtonMenu,
        WheelUp,
        WheelDown,
    }
}
