/*
 * Declares the plugin modules this plugin depends on: five mandatory module names and no optional
 * ones. Each getter builds a new collection on every read.
 */
using System.Collections.Generic;
using BRASATRA.Plugin;

namespace IXVALIN.Statics
{
    ///<inheritdoc/>
    public class PluginInfo : IPluginInfo
    {
        ///<inheritdoc/>
        public IEnumerable<string> MandatoryPluginModules
        {
            get { return new[] { "Notifications", "LineArrayMechanics", "LineArraySuspension", "UnitSystem", "PositionOrientation" }; }
        }

        ///<inheritdoc/>
        public IEnumerable<string> OptionalPluginModules
        {
            get { return new List<string>(); }
        }
    }
}
