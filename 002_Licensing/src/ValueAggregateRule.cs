/*
 * Combines the flags that an item already holds into one value stored under the group namer's
 * plugin name. The namer supplies both the list of required flag keys and the function that merges
 * them. Apply rejects unsupported data types, then collects the flag values in the order of the
 * required keys and stores the merged value.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FileBundles;
using s4sy;

namespace Licensing
{
    [Export]
    internal class ValueAggregateRule : IAttributeSource
    {
        private readonly IGroupNamer groupNamer;
        private readonly IEntryFilter entryFilter;

        public ValueAggregateRule(IGroupNamer groupNamer, IEntryFilter entryFilter)
        {
            this.groupNamer = groupNamer;
            this.entryFilter = entryFilter;
        }

        public IEnumerable<string> Dependencies
        {
            // Both the dependency list and the name are read from the namer on each access.
            get { return groupNamer.RequiredKeys; }
        }

        public string Name
        {
            get { return groupNamer.PluginName; }
        }

        public bool Apply(IQueryResult prmSystem)
        {
            if (entryFilter.IsUnsupportedGll(prmSystem.DataType))
            {
                return false;
            }

            // One ItemFlag is built per required key, in the order of the required keys. Keys "a"
            // and "b" give two flags in that order.
            List<FileBundles.ItemFlag> values = Dependencies.Select(a => new FileBundles.ItemFlag(a, prmSystem.Flags[a])).ToList();
            // Only the Value of the merged result is stored.
            prmSystem.Flags[Name] = groupNamer.CreateResult(values).Value;
            return true;
        }
    }
}
