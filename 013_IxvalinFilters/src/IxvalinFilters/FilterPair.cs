/*
 * Holds the low-frequency and high-frequency FilterDefinitions parsed from one display name, as
 * FindFilter returns them.
 */
namespace IxvalinFilters
{
    internal class FilterPair
    {
        private readonly FilterDefinition _lowFrequencyFilter;
        private readonly FilterDefinition _highFrequencyFilter;

        /// <summary>
        /// Both arguments are stored as given, without null checks.
        /// </summary>
        public FilterPair(FilterDefinition lowFrequencyFilter, FilterDefinition highFrequencyFilter)
        {
            _lowFrequencyFilter = lowFrequencyFilter;
            _highFrequencyFilter = highFrequencyFilter;
        }

        public FilterDefinition LowFrequencyFilter { get { return _lowFrequencyFilter; } }

        public FilterDefinition HighFrequencyFilter { get { return _highFrequencyFilter; } }
    }
}
