/*
 * Creates a report section for a filter bank under a given ready state.
 */
namespace Licensing
{
    public interface IResultProvider
    {
        s4rep.ReportContentBase CreateSection(s4gvm.FilterBank source, Licensing.IReadyState state);
    }
}
