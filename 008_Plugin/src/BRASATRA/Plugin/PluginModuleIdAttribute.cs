using System;

namespace BRASATRA.Plugin
{
    /// <summary>
    /// Marks a module for the plugin manager; no AttributeUsage is given, so it can be applied to
    /// any target and at most once per target.
    /// </summary>
    public class PluginModuleIdAttribute : Attribute
    {
        public string Id { get; private set; }
        public PluginInstanceModuleType Type { get; private set; }

        /// <summary>
        /// Module declaration for a given property that can be created by the plugin manager
        /// </summary>
        public PluginModuleIdAttribute( string id, PluginInstanceModuleType type )
        {
            Id = id;
            Type = type;
        }
    }
}
