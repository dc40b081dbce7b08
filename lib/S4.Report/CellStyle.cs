namespace S4.Report
{
    /// <summary>
    /// The alignment of a cell or paragraph, or the font style of a cell.
    /// </summary>
    public enum CellStyle
    {
        Neutral,
        Left,
        Center,
        Right,
        Bold,
        Italic
    }
}
