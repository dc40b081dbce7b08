using BRASATRA.Plugin.SystemDefinitionFilterData;
using S4.Core;

namespace IxvalinFilters
{
    /// <summary>
    /// A single filter display name with its rdnet and local sets! When a new FilterViewPresenter is created 
    /// this class and <see cref="ISystemDefinitionFilterData"/> are used
    /// to populate the available filters in the view
    /// </summary>
    internal class FilterDefinition
    {
        #region ctor

        /// <summary>
        /// FilterNameConverter always fills exactly one of the two sets. rdnetSet holds the local
        /// display name; localSet holds the name of the filter chosen instead when switching to the
        /// local set.
        /// </summary>
        public FilterDefinition(string displayName, Optional<string> rdnetSet, Optional<string> localSet)
        {
            this.Name = displayName;

            this.RdnetSet = rdnetSet;

            this.LocalSet = localSet;
        }

        #endregion

        public string Name { get; }

        public Optional<string> RdnetSet { get; }

        public Optional<string> LocalSet { get; }
    }
}
