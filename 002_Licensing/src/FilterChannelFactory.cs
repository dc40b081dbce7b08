/*
 * Builds a weighting-filter route for one sound source by wrapping it in a one-element array, with
 * the given metrics and object id.
 */
using System.ComponentModel.Composition;
using S4.Core;
using S4.SignalNetwork.Objects.Interfaces;

namespace Licensing
{
    [Export]
    internal class FilterChannelFactory : IRouteFactory2
    {
        public ILevelRoute CreateRoute(ISoundSourceItem soundSource, IMetrics metrics, ObjectId id)
        {
            return new WeightingFilter(new[] { soundSource }, metrics, id);
        }
    }
}
