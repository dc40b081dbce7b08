/*
 * Lists the plugin metadata for one query result item.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IEntryProvider
    {
        System.Collections.Generic.IEnumerable<s4syui.IPluginMetadata> GetPluginMetadata(s4sy.IQueryResult item);
    }
}
