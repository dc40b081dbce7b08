/*
 * Converts between display names, license kinds and SystemDefinitionType using two two-way tables
 * built once in the static constructor. A name, type or kind missing from a table maps to Unknown
 * or "Unknown" instead of throwing.
 */
using BRASATRA.Focus.Model;
using TELVETIX.SB.Base;
using s4soas;
using Geometry;
using eaba;

namespace Licensing
{
    public static class SystemTypeMapper
    {
        private static readonly BiDictionary<string, SystemDefinitionType> namesByType;
        private static readonly BiDictionary<License.SystemKind, SystemDefinitionType> typesByKind;
        static SystemTypeMapper()
        {
            namesByType = new BiDictionary<string, SystemDefinitionType>() { { "Cluster", SystemDefinitionType.Cluster }, { "Line array", SystemDefinitionType.Linearray }, { "Loudspeaker", SystemDefinitionType.Loudspeaker }, { "Unknown", SystemDefinitionType.Unknown } };

            // The kind table has no Unknown entry, so any unlisted kind reaches the Unknown branch
            // in ToSystemType.
            typesByKind = new BiDictionary<License.SystemKind, SystemDefinitionType>() { { License.SystemKind.Cluster, SystemDefinitionType.Cluster }, { License.SystemKind.LineArray, SystemDefinitionType.Linearray }, { License.SystemKind.Loudspeaker, SystemDefinitionType.Loudspeaker } };
        }

        /// <summary>
        /// For example, Linearray gives "Line array", and ParseSystemType("Line array") gives
        /// Linearray back.
        /// </summary>
        public static string GetTypeName(this SystemDefinitionType type)
        {
            if (!namesByType.ContainsValue(type))
            {
                return "Unknown";
            }
            return namesByType.GetKey(type);
        }

        /// <summary>
        /// The name has to match a table key exactly; any other string yields Unknown.
        /// </summary>
        public static SystemDefinitionType ParseSystemType(string name)
        {
            if (!namesByType.ContainsKey(name))
            {
                return SystemDefinitionType.Unknown;
            }
            return namesByType.GetValue(name);
        }

        public static SystemDefinitionType ToSystemType(License.SystemKind kind)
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
