namespace S4.Report
{
    /// <summary>
    /// Auto fits the table to its content; Fixed takes the table's Width.
    /// </summary>
    public enum TableWidthMode
    {
        Auto,
        Fixed
    }
}
