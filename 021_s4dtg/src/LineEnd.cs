namespace s4dtg
{
    /// <summary>
    /// The cap at the ends of a line.
    /// </summary>
    public enum LineEnd
    {
        None,
        Flat,
        Round,
    }
}
