using BRASATRA.Focus.Model;
using TELVETIX.SB.Base;
using BRASATRA.SoundSources.AutoSplay;
using S4.Utils;
using eaba;
using Validation;

namespace Licensing
{
    /// <summary>
    /// Maps display names and license kinds to system definition types in both directions.
    /// </summary>
    public static class SystemTypeMapper
    {
        private static readonly BiMap<string, SystemDefinitionType> namesByType;
        private static readonly BiMap<License.SourceTypeKind, SystemDefinitionType> typesByKind;
        static SystemTypeMapper()
        {
            // "Unknown" is mapped explicitly so GetTypeName and ParseSystemType agree on the
            // fallback value.
            namesByType = new BiMap<string, SystemDefinitionType>() { { "Cluster", SystemDefinitionType.Cluster }, { "Line array", SystemDefinitionType.Linearray }, { "Loudspeaker", SystemDefinitionType.Loudspeaker }, { "Unknown", SystemDefinitionType.Unknown } };

            // Only three kinds are mapped; any other kind falls to Unknown in ToSystemType.
            typesByKind = new BiMap<License.SourceTypeKind, SystemDefinitionType>() { { License.SourceTypeKind.Cluster, SystemDefinitionType.Cluster }, { License.SourceTypeKind.LineArray, SystemDefinitionType.Linearray }, { License.SourceTypeKind.Loudspeaker, SystemDefinitionType.Loudspeaker } };
        }

        public static string GetTypeName(this SystemDefinitionType type)
        {
            if (!namesByType.ibcw(type))
            {
                return "Unknown";
            }
            return namesByType.ibcw(type);
        }

        /// <summary>
        /// Unmatched names return Unknown instead of throwing.
        /// </summary>
        public static SystemDefinitionType ParseSystemType(string name)
        {
            if (!namesByType.ContainsKey(name))
            {
                return SystemDefinitionType.Unknown;
            }
            return namesByType.ibcw(name);
        }

        public static SystemDefinitionType ToSystemType(License.SourceTypeKind kind)
        {
            if (typesByKind.ContainsKey(kind))
            {
                return typesByKind[kind];
            }
            else
            {
                return SystemDefinitionType.Unknown;
            }            
        }


    }
}
