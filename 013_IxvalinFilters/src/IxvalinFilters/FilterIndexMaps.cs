/*
 * Assigns each filter name from an IFilterSource an index in two-way maps, and builds them only
 * once, in the constructor. FillRdnets walks LocalFilters into RdnetMap and HighFrequencyMap, and
 * FillLocals walks RdnetFilters into LocalMap and LowFrequencyMap. The full maps number every
 * filter by its list position. The frequency maps number only filters that have an RdnetSet,
 * consecutively, so the two indices of a filter differ once an earlier filter has been skipped.
 */
using System;
using System.Linq;
using Geometry;

namespace IxvalinFilters
{
    internal class FilterIndexMaps : IFilterCatalog
    {
        #region members

        private readonly IFilterSource availableDisplayFilters;

        private BiDictionary<int, string> _rdnet;
        private BiDictionary<int, string> rdnet_availableIndices;
        private BiDictionary<int, string> _local;
        private BiDictionary<int, string> local_availableIndices;

        #endregion members

        #region properties

        public BiDictionary<int, string> RdnetMap { get { return _rdnet; } }

        public BiDictionary<int, string> LocalMap { get { return _local; } }

        public BiDictionary<int, string> HighFrequencyMap { get { return rdnet_availableIndices; } }

        public BiDictionary<int, string> LowFrequencyMap { get { return local_availableIndices; } }

        #endregion properties

        #region ctor

        public FilterIndexMaps(IFilterSource availableDisplayFilters)
        {
            ArgumentChecks.ThrowIfNullNamed(availableDisplayFilters, nameof(availableDisplayFilters));

            this.availableDisplayFilters = availableDisplayFilters;

            FillRdnets();
            FillLocals();
        }

        private void FillRdnets()
        {
            _rdnet = new BiDictionary<int, string>();
            rdnet_availableIndices = new BiDictionary<int, string>();

            // Next free index in the dense map; it advances only when a filter is added there.
            int availableCounter = 0;

            // Example: LocalFilters A (with RdnetSet), B (without), C (with) gives RdnetMap 0→A,
            // 1→B, 2→C and HighFrequencyMap 0→A, 1→C.
            for (int i = 0; i < availableDisplayFilters.LocalFilters.Count(); i++)
            {
                var filter = availableDisplayFilters.LocalFilters.ElementAt(i);
                _rdnet.Add(i, filter.Name);

                if (filter.RdnetSet.HasValue)
                {
                    rdnet_availableIndices.Add(availableCounter, filter.Name);
                    availableCounter++;
                }
            }
        }

        private void FillLocals()
        {
            _local = new BiDictionary<int, string>();
            local_availableIndices = new BiDictionary<int, string>();

            int availableCounter = 0;

            // Same numbering as FillRdnets, applied to the RdnetFilters list.
            for (int i = 0; i < availableDisplayFilters.RdnetFilters.Count(); i++)
            {
                var filter = availableDisplayFilters.RdnetFilters.ElementAt(i);
                _local.Add(i, filter.Name);

                if (filter.RdnetSet.HasValue)
                {
                    local_availableIndices.Add(availableCounter, filter.Name);
                    availableCounter++;
                }
            }
        }

        #endregion ctor
    }
}
