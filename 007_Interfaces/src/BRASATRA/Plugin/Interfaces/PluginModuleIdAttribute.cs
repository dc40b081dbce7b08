/*
 * Tags code with a module id and a PluginInstanceModuleType. Both are set only in the constructor
 * and have private setters, so they cannot change afterwards.
 */
using System;

namespace BRASATRA.Plugin.Interfaces
{
    public class PluginModuleIdAttribute : Attribute
    {
        public string Id
        {
            get;
            private set;
        }
        public PluginInstanceModuleType Type
        {
            get;
            private set;
        }
        public PluginModuleIdAttribute(string id, PluginInstanceModuleType type)
        {
            Id = id;
            Type = type;
        }
    }
}
