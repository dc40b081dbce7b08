/*
 * Flags whether an item's system definition lists any dependencies. Apply writes "true" or "false"
 * under "hasExternals" and always reports success, so this rule never marks a migration as failed.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FileBundles;
using s4sy;

namespace Licensing
{
    [Export]
    internal class HasExternalsRule : IAttributeSource
    {
        private readonly IEnumerable<string> dependencies;
        private readonly string name;

        public HasExternalsRule()
        {
            dependencies = new string[0];
            name = "hasExternals";
        }

        public IEnumerable<string> Dependencies
        {
            get { return dependencies; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool Apply(IQueryResult prmSystem)
        {
            string value = HasExternals(prmSystem);
            // The key is written literally, and it matches Name. CompatibilityRunner skips this
            // rule on items that already carry the key.
            prmSystem.Flags["hasExternals"] = value;
            return true;
        }

        /// <summary>
        /// Any dependency at all gives "true". An empty sequence gives "false".
        /// </summary>
        private static string HasExternals(IQueryResult prmSystem)
        {
            // The cast throws if the item's data is not a system definition.
            if (!((FileBundles.SystemDefinitionWrapper) prmSystem.Data).Dependencies.Any())
            {
                return "false";
            }

            return "true";
        }
    }
}
