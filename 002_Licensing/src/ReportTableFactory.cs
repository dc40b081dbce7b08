/*
 * Creates TableReport instances that share one section factory and one cell factory. Each table
 * gets its own cells from that cell factory.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin.Report;
using S4.Report.ReportModel;

namespace Licensing
{
    [Export]
    internal class ReportTableFactory : ITableFactory
    {
        private readonly s4rep.ReportSectionFactory tableFactory;
        private readonly ICellFactory cellBuilderFactory;

        public ReportTableFactory(s4rep.ReportSectionFactory tableFactory, ICellFactory tableCellBuilderFactory)
        {
            cellBuilderFactory = tableCellBuilderFactory;
            this.tableFactory = tableFactory;
        }

        public ITableReport CreateTable(int rows, int columns)
        {
            return new TableReport(rows, columns, tableFactory, cellBuilderFactory);
        }
    }
}
