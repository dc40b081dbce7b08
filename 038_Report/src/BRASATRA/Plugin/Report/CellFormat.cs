namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// Highlight style applied to a whole table cell.
    /// </summary>
    public enum CellFormat
    {
        /// <summary>
        /// First, so a cell whose format is never set is plain text.
        /// </summary>
        Normal,
        Default,
        Heading,
        Highlighted,
        Warning,
        Error,
        Sucess,
        Failure,
        Header,
        Bold,
        Health,
        TransparentText,
        YellowBackground
    }
}
