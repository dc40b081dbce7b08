/*
 * Writes the license entry of an item's system definition under a flag named by the entry namer's
 * product name. Apply rejects unsupported data types. Otherwise it parses the definition's data
 * into a License with the shape parser and stores the value of the entry that the namer derives
 * from that license.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using eaba;
using FileBundles;
using s4sy;

namespace Licensing
{
    [Export]
    internal class ModuleInfoRule : IAttributeSource
    {
        private readonly IEntryNamer entryNamer;
        private readonly IShapeParser shapeParser;
        private readonly IEntryFilter entryFilter;
        private readonly IEnumerable<string> dependencies = new string[0];

        public ModuleInfoRule(IEntryNamer entryNamer, IShapeParser shapeParser, IEntryFilter entryFilter)
        {
            this.entryNamer = entryNamer;
            this.shapeParser = shapeParser;
            this.entryFilter = entryFilter;
        }

        public IEnumerable<string> Dependencies
        {
            get { return dependencies; }
        }

        public string Name
        {
            // The flag key is taken from the namer on every call. CompatibilityRunner skips this
            // rule on items that already carry a flag with this name.
            get { return entryNamer.ProductName; }
        }

        public bool Apply(IQueryResult prmSystem)
        {
            if (entryFilter.IsUnsupportedGll(prmSystem.DataType))
            {
                // A false return stops the remaining rules and marks the item's compatibility flag
                // "false".
                return false;
            }

            // The cast throws if the item's data is not a system definition.
            FileBundles.SystemDefinitionWrapper rig = (FileBundles.SystemDefinitionWrapper) prmSystem.Data;
            License license = shapeParser.ParseShape(rig.Data);
            // Only the entry's Value is stored, as the flag string.
            prmSystem.Flags[Name] = entryNamer.GetLicenseEntry(license).Value;
            return true;
        }
    }
}
