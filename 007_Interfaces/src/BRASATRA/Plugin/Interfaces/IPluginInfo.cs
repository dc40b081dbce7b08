/*
 * Declares the module id lists a plugin reports, as read-only string sequences for mandatory and
 * optional modules.
 */
using System.Collections.Generic;

namespace BRASATRA.Plugin.Interfaces
{
    public interface IPluginInfo
    {
        IEnumerable<string> ManadatoryPluginModules
        {
            get;
        }
        IEnumerable<string> OptionalPluginModules
        {
            get;
        }
    }
}
