namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// A table created by IReportContent.AddTable with a fixed row and column count.
    /// </summary>
    public interface ITable
    {
        /// <summary>
        /// Evenly space the columns.
        /// </summary>
        void ForceEvenlySpacedColumns();

        /// <summary>
        /// Sets the width in percent of the report space.
        /// </summary>
        void SetWidth(double width);

        /// <summary>
        /// Row and column address a position within the size given to AddTable.
        /// </summary>
        ICell Cell(int row, int column);
    }
}
