/*
 * Declares the host modules this plugin needs, six required names and no optional ones, and each
 * getter builds a new collection on every read.
 */
using System.Collections.Generic;
using BRASATRA.Plugin;

namespace IXVALIN.Filters
{
    public class PluginInfo : IPluginInfo
    {
        public IEnumerable<string> MandatoryPluginModules
        {
            get
            {
                return new []{"SecondaryProperties", "SystemDefinitionFilterData", "VirtualDSP.OutputFilterAccess", "VirtualDSP.OutputChannelsAccess", "Persistence", "UndoHistory"};
            }
        }

        public IEnumerable<string> OptionalPluginModules
        {
            get
            {
                return new List<string>();
            }
        }
    }
}
