/*
 * Creates a report cell for a given row and column of a report table.
 */
namespace Licensing
{
    internal interface ICellFactory
    {
        Licensing.ICellReport CreateCell(int row, int column, s4rep.ReportTable table);
    }
}
