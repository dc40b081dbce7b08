using System.Collections.Generic;

namespace BRASATRA.Plugin.SystemDefinitionFilterData
{
    public interface IFilterSet
    {
        string DisplayName { get; }
        string TypeId { get; }
        IEnumerable<IFilter> Filters { get; }
    }
}
