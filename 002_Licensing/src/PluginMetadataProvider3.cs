/*
 * Reads the plugin metadata stored in a query result's "pluginMetadata" flag and turns each
 * persisted entry into a PluginMetadataItem. Results without that flag yield an empty list, not
 * null.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using global::Geometry;
    using BRASATRA.Focus.Sync;
    using BRASATRA.Sync.UI.Interfaces;
    using s4sy;

    [Export]
    internal class PluginMetadataProvider3 : IEntryProvider
    {
        #region Methods

        public IEnumerable<IPluginMetadata> GetPluginMetadata(IQueryResult item)
        {
            // A null item throws before any flag lookup.
            ArgumentGuard.ThrowIfNull(item);

            if (!HasPluginMetadata(item))
            {
                return (new List<IPluginMetadata>());
            }

            var metadata = PersistedPluginMetadata.Deserialize(item.Flags["pluginMetadata"]);

            return ToMetadataItems(metadata);
        }

        private static IEnumerable<IPluginMetadata> ToMetadataItems(IEnumerable<PersistedPluginMetadata> metadata)
        {
            List<IPluginMetadata> items = new List<IPluginMetadata>();

            foreach (var entry in metadata)
            {
                // Only DefaultName and Version are copied, and items keep the order of the
                // deserialized sequence.
                items.Add(new PluginMetadataItem() { DefaultName = entry.DefaultName, Version = entry.Version });
            }

            return (items);
        }
        private static bool HasPluginMetadata(s4sy.IQueryResult item)
        {
            return (item.Flags.ContainsKey("pluginMetadata"));
        }
        #endregion
    }
}
