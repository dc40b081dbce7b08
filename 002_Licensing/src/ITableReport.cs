/*
 * Plugin table that can be configured and returns the underlying report table.
 */
namespace Licensing
{
    internal interface ITableReport : BRASATRA.Plugin.Report.ITable
    {
        void Configure();
        s4rep.ReportTable GetTable();
    }
}
