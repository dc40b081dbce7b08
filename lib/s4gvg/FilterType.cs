namespace s4gvg
{
    /// <summary>
    /// The kind of a virtual-EQ filter (031's filter models; the report names each).
    /// </summary>
    public enum FilterType
    {
        Peaking,
        LowShelf,
        HighShelf,
        HighPass,
        LowPass
    }
}
