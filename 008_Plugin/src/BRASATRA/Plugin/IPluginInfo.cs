/*
 * Reports, as sequences of strings, the plugin modules a plugin requires and those it may
 * optionally use.
 */
using System.Collections.Generic;

namespace BRASATRA.Plugin
{
    public interface IPluginInfo
    {
        IEnumerable<string> MandatoryPluginModules { get; }
        IEnumerable<string> OptionalPluginModules { get; }
    }
}
