namespace s4dtg
{
    /// <summary>
    /// The mouse pointer a 2-D view shows (020 calls it Gesture).
    /// </summary>
    public enum CursorType
    {
        Default,
        Hand,
        Cross,
        Move,
        SizeWE,
        SizeNS,
        Wait,
    }
}
