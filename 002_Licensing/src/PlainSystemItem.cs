/*
 * Presents a parsed system definition as a display item. The constructor parses the source's data
 * once and keeps the result. Name, model, version, group and category are all read straight from
 * that definition. The display color is derived from its background color and cached.
 * GetNodeConnections and ResolveSetting look up array types, their connections and slots, and the
 * library entries those slots name.
 */
using System.Collections.Generic;
using System.Drawing;

using Licensing;

using eaba;

using s3;

namespace Licensing
{
    class PlainSystemItem : SystemItemBase
    {
        public override Color DisplayColor
        {
            get
            {
                if (!displayColor.IsEmpty)
                {
                    return displayColor;
                }

                Color a = Color.FromArgb(systemData.BackgroundColor);

                // Alpha is forced to 255 only when some RGB bits are set; otherwise the color
                // keeps its own alpha. For example, 0x00112233 becomes 0xFF112233, while
                // 0x00000000 stays fully transparent black.
                displayColor = (systemData.BackgroundColor & 0x00ffffff) != 0 ? Color.FromArgb(0xff, a.R, a.G, a.B) : a;

                return displayColor;
            }
        }

        public override string NameText => SystemData.Name;

        public override string ModelCode => SystemData.ModelName;

        /// <summary>
        /// Invariant culture keeps the decimal separator the same on every machine.
        /// </summary>
        public override string VersionTag => SystemData.Version.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override string GroupTag => SystemData.Group;

        public override string CategoryTag => SystemData.Category;

        public override License SystemData => systemData;

        /// <summary>
        /// Returns a new list holding the named array type's connections, so callers can change the
        /// list without touching the definition.
        /// </summary>
        public virtual IEnumerable<NodeConnection> GetNodeConnections(string name)
        {
            List<NodeConnection> connections = new List<NodeConnection>();
            ArrayTypeDefinition definition = systemData.Content.ArrayTypes.Find(name);
            for (int i = 0; i < definition.Connections.Count; i++)
            {
                connections.Add(definition.Connections[i]);
            }

            return connections;
        }

        public ParameterList ResolveSetting(string name, string connection, int slot)
        {
            // Only the second part of the slot, the library entry name, is used. The first part is
            // discarded.
            systemData.Content.ArrayTypes.Find(name).Connections.Find(connection).Slots[slot].GetParts(out string part, out string entryName);

            LibraryEntry entry = systemData.Content.LibraryEntries.Find(entryName);

            if (entry == null)
            {
                // A slot naming an unknown entry yields an empty parameter list, not null.
                return new ParameterList();
            }

            return entry.Parameters;
        }

        private Color displayColor;

        readonly License systemData;

        /// <summary>
        /// Leaves both the definition and the base source null.
        /// </summary>
        public PlainSystemItem()
        {
        }

        public PlainSystemItem(IMediaInfo source) : base(source)
        {
            if (source.Data == null)
            {
                throw new System.InvalidOperationException();
            }

            systemData = SystemDefinitionService.GetOrParseDefinition(source.Data);
        }
    }
}
