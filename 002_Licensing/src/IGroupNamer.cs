/*
 * Carries a plugin name and a list of required keys; CreateResult combines a sequence of item
 * flags into a single flag.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IGroupNamer
    {
        string PluginName { get; }
        System.Collections.Generic.IEnumerable<string> RequiredKeys { get; }
        s4fs.ItemFlag CreateResult(System.Collections.Generic.IEnumerable<s4fs.ItemFlag> entries);
    }
}
