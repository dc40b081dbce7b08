/*
 * A report cell that adds a Commit step to the plugin ICell contract.
 */
namespace Licensing
{
    internal interface ICellReport : BRASATRA.Plugin.Report.ICell
    {
        void Commit();
    }
}
