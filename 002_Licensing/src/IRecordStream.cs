/*
 * Reads the plugin metadata entries for a license.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IRecordStream
    {
        System.Collections.Generic.IEnumerable<Licensing.PluginMetadata> ReadPlugins(eaba.License license);
    }
}
