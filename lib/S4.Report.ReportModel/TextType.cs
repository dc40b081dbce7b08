namespace S4.Report.ReportModel
{
    /// <summary>
    /// The kind of a run of text; the report layout gives each kind its font size.
    /// </summary>
    public enum TextType
    {
        Normal,
        Caption,
        Heading,
        TransparentText,
        Warning
    }
}
