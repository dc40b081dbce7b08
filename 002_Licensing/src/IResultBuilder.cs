/*
 * Creates a report section from a validation message source.
 */
namespace Licensing
{
    internal interface IResultBuilder
    {
        s4rep.ReportContentBase CreateSection(Licensing.IDisposableSource messages);
    }
}
