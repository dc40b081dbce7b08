namespace s4dtg
{
    /// <summary>
    /// The dash pattern of a line or outline (022 calls it ephl).
    /// </summary>
    public enum FillMode
    {
        sold,
        dot,
        dash,
        daDo,
    }
}
