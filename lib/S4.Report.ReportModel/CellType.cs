namespace S4.Report.ReportModel
{
    /// <summary>
    /// The kind of a table cell; the report layout gives each kind its colours and font style.
    /// </summary>
    public enum CellType
    {
        Text,
        BoldText,
        Header,
        _Title,
        Body,
        Section,
        Link,
        HeaderColumnContainer,
        EvenColor,
        Health,
        TransparentText,
        YellowBackground
    }
}
