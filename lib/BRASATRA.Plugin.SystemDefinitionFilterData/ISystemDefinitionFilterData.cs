using System.Collections.Generic;

namespace BRASATRA.Plugin.SystemDefinitionFilterData
{
    /// <summary>
    /// The filter sets that the loudspeaker system's definition offers.
    /// </summary>
    public interface ISystemDefinitionFilterData
    {
        IEnumerable<IFilterSet> FilterSets { get; }
    }
}
