/*
 * Fills each entry's Data from a value store under keys of the form
 * prefix.PluginPersistentData.key. For example, prefix Doc and key Eq read
 * Doc.PluginPersistentData.Eq.
 */
using System.Collections.Generic;
using Persistence2;
using BRASATRA.Plugin.Persistence;

namespace Licensing {
    internal class PersistentDataDictionary: Dictionary<string, IPersistentData> {
        internal void LoadPersistentData( Persistence2.IValueStore store, string prefix, string source ) {
            foreach ( var kvp in this ) {
                string key = prefix + "." + "PluginPersistentData." + kvp.Key;
                // A missing key adds a warning to the store's diagnostics and leaves that entry's
                // Data unchanged.
                if ( !store.Exists( key ) ) {
                    store.Diagnostics.AddEntry( new BRASATRA.ObjectModel.Logging.LogEntry( BRASATRA.ObjectModel.Logging.LogEntryType.Warning, "PluginPersistentData", source, "Missing persistent data (" + kvp.Key + ")." ) );
                } else {
                    kvp.Value.Data = store.GetValue( prefix + "." + "PluginPersistentData." + kvp.Key, new byte[ 0 ] );
                }
            }
        }
    }
}
