/*
 * Reads PluginModuleIdAttribute from a type with Attribute.GetCustomAttribute. A type without it
 * is rejected with NotSupportedException. A type carrying the attribute more than once makes
 * GetCustomAttribute throw AmbiguousMatchException.
 */
using System;
using BRASATRA.Plugin;

namespace Licensing
{
    public static class PluginModuleIds
    {
        private static PluginModuleIdAttribute GetModuleIdAttribute<TType>()
        {
            PluginModuleIdAttribute
                attribute = (PluginModuleIdAttribute)Attribute.
                    GetCustomAttribute(
                        typeof(TType),
                        typeof(PluginModuleIdAttribute)
                    );
            // Null means the attribute is absent from the type; no default id is substituted.
            if (attribute ==
                null)
            {
                throw new System.NotSupportedException(
                    "Only types supported that have the 'PluginModuleId'-Attribute set."
                );
            }

            return attribute;
        }
    }
}
