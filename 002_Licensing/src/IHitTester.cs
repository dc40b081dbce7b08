/*
 * Searches the group nodes for the one closest to a 2D position within a tolerance; returns a bool
 * and gives the hit through an out parameter.
 */
namespace Licensing
{
    internal interface IHitTester
    {
        bool TryFindClosest(IObservableSeries<IGroupNode2> items, s4co.Point2D position, double tolerance, out HitResult result);
    }
}
