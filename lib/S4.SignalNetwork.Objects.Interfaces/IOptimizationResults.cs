using System.Collections.Generic;
using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Where an optimisation leaves its results, one per route id.
    /// </summary>
    public interface IOptimizationResults
    {
        ObjectId SourceId { get; }

        Dictionary<ObjectId, IOptimizedFilter> Results { get; set; }
    }
}
