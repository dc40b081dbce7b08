namespace S4.Report
{
    /// <summary>
    /// Horizontal place of a table narrower than the page.
    /// </summary>
    public enum TableAlignment
    {
        Left,
        Center,
        Right
    }
}
