/*
 * Registers plugin instances for a scope string under a set of keys, unregisters a whole scope at
 * once, and looks instances up by scope and key.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IPluginRegistry
    {
        System.Collections.Generic.IEnumerable<BRASATRA.Plugin.IPluginInstance> GetInstancesForScope(string scope, string key);
        void Unregister(string scope);
        void Register(string scope, BRASATRA.Plugin.IPluginInstance instance, System.Collections.Generic.IEnumerable<string> keys);
    }
}
