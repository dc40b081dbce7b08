/*
 * Creates a sound source item view from a record, a controller and metrics.
 */
namespace Licensing
{
    internal interface IRouteBuilder
    {
        Licensing.ISoundSourceItem CreateView(Licensing.IRecord record, Licensing.IProjectController controller, Licensing.IMetrics metrics);
    }
}
