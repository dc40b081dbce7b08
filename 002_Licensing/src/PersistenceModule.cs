/*
 * For sources and documents, collects the persistent data of plugins that declare "Persistence"
 * among their source names. It attaches that data to the configured item under the plugin's
 * assembly path. The Persistence type makes ModuleGroup run it after the handlers that inject
 * models.
 */
using System.ComponentModel.Composition;
using System.Linq;
using BRASATRA.Plugin;
using BRASATRA.Plugin.Persistence;

namespace Licensing
{
    [Export]
    internal class PersistenceModule : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            RegisterPersistentData(registration, soundSource);
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
        {
            RegisterPersistentData(registration, document);
        }

        private static void RegisterPersistentData(PluginRegistration registration, ISoundSourceItem item)
        {
            // Plugins without "Persistence" in SourceNames are skipped. The default string
            // comparison is ordinal and case-sensitive, so only that exact spelling matches.
            if (!Enumerable.Contains<string>(
                    registration.SourceNames,
                    "Persistence"
                ))
            {
                return;
            }

            IPersistentData
                persistentData =
                    registration.PluginInstance.
                    GetModel<IPersistentData>(

                    );
            // A null assembly path becomes an empty-string key. The item is cast to IPersistable,
            // so an item that does not implement it makes configuration throw
            // InvalidCastException.
            string pluginName = registration.AssemblyPath ?? "";
            ((IPersistable)item).
                AddPluginData(
                    pluginName,
                    persistentData
                );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Persistence;
    }
}
