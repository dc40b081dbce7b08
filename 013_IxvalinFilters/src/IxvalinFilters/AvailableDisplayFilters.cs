/*
 * Builds the two sorted lists of distinct filter definitions that the presenters offer, using only
 * the first filter set of the system definition data. The IFilterLookup parses each filter's
 * display name into a low-frequency and high-frequency pair. Each half is kept once per name, with
 * the first one seen winning, and each list is then sorted by the numeric value of its names.
 * RdnetFilters returns the low-frequency list in descending order, and LocalFilters returns the
 * high-frequency list in ascending order.
 */
using BRASATRA.Plugin.SystemDefinitionFilterData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxvalinFilters
{
    /// <summary>
    /// This class represents the <see cref="FilterDefinition">filter definitions</see> from an <see cref="ISystemDefinitionFilterData"/> file!
    /// </summary>
    internal class AvailableDisplayFilters : IFilterSource
    {
        #region members

        /// <summary>
        /// High-frequency definitions in ascending order; the constructor replaces this list, and
        /// LocalFilters exposes it.
        /// </summary>
        private readonly List<FilterDefinition> _rdnetLocalFilters = new List<FilterDefinition>();
        /// <summary>
        /// Low-frequency definitions in descending order; the constructor replaces this list, and
        /// RdnetFilters exposes it.
        /// </summary>
        private readonly List<FilterDefinition> _lowFrequencyFilters = new List<FilterDefinition>();

        #endregion members

        #region ctor

        public AvailableDisplayFilters(ISystemDefinitionFilterData systemDefinitionFilterData, IFilterLookup filterConverter)
        {
            ArgumentChecks.ThrowIfNullNamed(systemDefinitionFilterData, nameof(systemDefinitionFilterData));
            ArgumentChecks.ThrowIfNullNamed(filterConverter, nameof(filterConverter));

            // An empty FilterSets throws here; the loop below reads only the first set and ignores
            // the rest.
            if (!systemDefinitionFilterData.FilterSets.Any())
            {
                throw new InvalidOperationException("SystemDefinitionFilterData must contain at least one filter group!");
            }

            Dictionary<string, FilterDefinition> lfLocDisplayFilters = new Dictionary<string, FilterDefinition>();
            Dictionary<string, FilterDefinition> hfLocDisplayFilters = new Dictionary<string, FilterDefinition>();

            foreach (var filter in systemDefinitionFilterData.FilterSets.First().Filters)
            {
                var rdnetLocalFilters = filterConverter.FindFilter(filter.DisplayName);

                // Keying by Name drops repeats, so several display names that share the same
                // low-frequency part yield a single entry.
                if (!lfLocDisplayFilters.ContainsKey(rdnetLocalFilters.LowFrequencyFilter.Name))
                {
                    lfLocDisplayFilters.Add(rdnetLocalFilters.LowFrequencyFilter.Name, rdnetLocalFilters.LowFrequencyFilter);
                }

                if (!hfLocDisplayFilters.ContainsKey(rdnetLocalFilters.HighFrequencyFilter.Name))
                {
                    hfLocDisplayFilters.Add(rdnetLocalFilters.HighFrequencyFilter.Name, rdnetLocalFilters.HighFrequencyFilter);
                }
            }

            // An ascending sort followed by Reverse gives descending order; for example, names
            // "1.1", "15" and "3" become "15", "3", "1.1".
            _lowFrequencyFilters = lfLocDisplayFilters.Values.OrderBy(filter => filter.Name, new NumericDisplayNameComparer()).Reverse().ToList();
            _rdnetLocalFilters = hfLocDisplayFilters.Values.OrderBy(filter => filter.Name, new NumericDisplayNameComparer()).ToList();
        }

        /// <summary>
        /// Orders names by numeric value rather than as text, so "9" sorts before "10"; any name
        /// that does not parse makes the sort throw ArgumentException.
        /// </summary>
        private class NumericDisplayNameComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                try
                {
                    // double.Parse uses the invariant culture, so "1.1" reads the same on every
                    // machine.
                    var xx = double.Parse(x, CultureInfo.InvariantCulture);
                    var yy = double.Parse(y, CultureInfo.InvariantCulture);

                    return xx < yy ? -1 : xx > yy ? 1 : 0;
                }
                catch
                {
                    throw new ArgumentException("All Rdnet display names must be numbers! For example: '1.1', '15'");
                }
            }
        }

        #endregion ctor 

        #region properties

        public IEnumerable<FilterDefinition> RdnetFilters { get { return _lowFrequencyFilters; } }

        public IEnumerable<FilterDefinition> LocalFilters { get { return _rdnetLocalFilters; } }

        #endregion properties
    }
}
