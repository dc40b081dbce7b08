using System.Collections.Generic;
using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Where an optimisation leaves its results, one per route id.
    /// </summary>
    public interface hfan
    {
        ObjectId SourceId { get; }

        Dictionary<ObjectId, hfal> Results { get; set; }
    }
}
