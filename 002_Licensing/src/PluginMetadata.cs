/*
 * Holds a plug-in's name, version, enabled flag, dependencies, tags and requirements as read-only
 * values. They are set once in the constructor and exposed unchanged through internal properties.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///  Information about a Focus plug-in
    /// </summary>
    internal class PluginMetadata
    {
        private readonly string name;
        private readonly string version;
        private readonly IEnumerable<string> dependencies;
        private readonly IEnumerable<string> tags;
        private readonly bool isEnabled;
        private readonly IEnumerable<string> requirements;

        public PluginMetadata(string name, string version, bool isEnabled, IEnumerable<string> dependencies, IEnumerable<string> tags, string[] requirements)
        {
            this.name = name;
            this.version = version;
            this.dependencies = dependencies;
            this.tags = tags;
            this.isEnabled = isEnabled;
            // A null requirements array becomes an empty array, so Requirements can be enumerated
            // without a null check; dependencies and tags are stored as given, null included.
            this.requirements = requirements ?? new string[0];
        }

        internal string Name => name;
        internal string Version => version;
        internal IEnumerable<string> Dependencies => dependencies;
        internal IEnumerable<string> Tags => tags;
        internal bool IsEnabled => isEnabled;
        internal IEnumerable<string> Requirements => requirements;
    }
}
