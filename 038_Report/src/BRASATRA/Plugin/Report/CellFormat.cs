namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// Highlight style applied to a whole table cell.
    /// </summary>
    public enum CellFormat
    {
        Default,
        Heading,
        Highlighted,
        Warning,
        Error,
        Sucess,
        Failure
    }
}
