namespace s4gvg
{
    /// <summary>
    /// The kind of a virtual-EQ band (031's filter models).
    /// </summary>
    public enum jxll
    {
        PeakSym,
        LowShelf,
        HighShelf
    }
}
