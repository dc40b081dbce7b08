/*
 * Creates a chart visual for an observable series of panel sources at a position.
 */
namespace Licensing
{
    internal interface ISharedScopeBuilder
    {
        s4dtg.IChartElement CreateVisu(Licensing.IObservableSeries<Licensing.IPanelModel> sources, Licensing.IPositionable position);
    }
}
