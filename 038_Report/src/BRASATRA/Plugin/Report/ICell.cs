namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// Setters return the same cell so calls can be chained.
    /// </summary>
    public interface ICell
    {
        ICell SetContent(string text);
        /// <summary>
        /// Stretch spreads the text to both the left and right edges.
        /// </summary>
        ICell SetAlignment(Alignment alignment);
        ICell SetFormat(CellFormat format);
        /// <summary>
        /// Joins the cell to the right with the specified number of other cells.
        /// </summary>
        ICell SetJoinRight(int count);
        /// <summary>
        /// Joins the cell below with the specified number of other cells.
        /// </summary>
        ICell SetJoinDown(int count);
    }
}
