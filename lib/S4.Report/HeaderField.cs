namespace S4.Report
{
    /// <summary>
    /// A value that the writer fills into a page header or footer.
    /// </summary>
    public enum HeaderField
    {
        PageNumber,
        PageCount
    }
}
