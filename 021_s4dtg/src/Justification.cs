namespace s4dtg
{
    /// <summary>
    /// The font family of a text (022 calls it ephc); only sans-serif is drawn.
    /// </summary>
    public enum Justification
    {
        SansSerif,
    }
}
