/*
 * Creates a new report document, taking no arguments.
 */
namespace Licensing
{
    internal interface IFactory
    {
        Licensing.ReportDocument CreateDocument();
    }
}
