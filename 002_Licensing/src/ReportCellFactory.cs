/*
 * Hands out a new CellReport for each table position.
 */
using System.ComponentModel.Composition;
using S4.Report;

namespace Licensing
{
    [Export]
    internal class ReportCellFactory : ICellFactory
    {
        public ICellReport CreateCell(int rowIndex, int cellIndex, ReportTable table)
        {
            return new CellReport(rowIndex, cellIndex, table);
        }
    }
}
