/*
 * Mutable holder for one plugin's default name and version. PluginMetadataProvider3 fills it from
 * deserialized flag data, and either value may stay null.
 */
namespace Licensing
{
    using System;
    using BRASATRA.Sync.UI.Interfaces;

    internal class PluginMetadataItem : IPluginMetadata
    {
        #region Properties & Indexers
        public string DefaultName
        {
            get { return this.defaultName; }
            set { this.defaultName = value; }
        }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        private string defaultName;
        private string version;
        #endregion
    }
}
