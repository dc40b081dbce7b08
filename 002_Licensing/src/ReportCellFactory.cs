using System.ComponentModel.Composition;
using s4rep;

namespace Licensing
{
    /// <summary>
    /// Creates a cell that is bound to a single position in a grid.
    /// </summary>
    [Export]
    internal class ReportCellFactory : ICellFactory
    {
        public ICellReport CreateCell(int rowIndex, int cellIndex, ReportGrid table)
        {
            return new ReportCell(rowIndex, cellIndex, table);
        }
    }
}
