/*
 * Converts a low- and high-frequency filter name pair into a DSP filter for one channel. The
 * converter composes an id from the two names, the id is matched against TypeId in the first
 * filter set of the system definition data, and the matching transfer function is set on that
 * output channel.
 */
using System;
using System.Linq;
using BRASATRA.Plugin.SystemDefinitionFilterData;
using BRASATRA.Plugin.VirtualDSP.OutputFilters;

namespace IxvalinFilters
{
    internal class OutputFilterSetOperation : IFilterUpdater
    {
        private readonly IFilterLookup _filterConverter;
        private readonly ISystemDefinitionFilterData _systemDefinitionFilterData;
        private readonly IOutputFilterAccess _outputFilterAccess;

        public OutputFilterSetOperation(IFilterLookup filterConverter,
            ISystemDefinitionFilterData systemDefinitionFilterData,
            IOutputFilterAccess outputFilterAccess)
        {
            ArgumentChecks.ThrowIfNullNamed(filterConverter, "filterConverter");
            ArgumentChecks.ThrowIfNullNamed(systemDefinitionFilterData, "systemDefinitionFilterData");
            ArgumentChecks.ThrowIfNullNamed(outputFilterAccess, "outputFilterAccess");

            _filterConverter = filterConverter;
            _systemDefinitionFilterData = systemDefinitionFilterData;
            _outputFilterAccess = outputFilterAccess;
        }

        public void Update(int channel, string lf, string hf)
        {
            var fromGuiToApi = _filterConverter.ComposeName(lf, hf);
            // Only the first filter set is searched. First() throws if there are no sets, and
            // SingleOrDefault throws if two filters share the id.
            var filterApi = _systemDefinitionFilterData.FilterSets.First().Filters.SingleOrDefault(f => f.TypeId == fromGuiToApi);
            if (filterApi == null)
            {
                throw new ArgumentException("The first filter group in the gll does not contain a filter with id: " + fromGuiToApi);
            }
            _outputFilterAccess.SetFilter(channel, filterApi.TransferFunction);
        }
    }
}
