using System.ComponentModel.Composition;
using System.Linq;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <summary>
    /// Collects every exported module handler for one item type and fixes their order.
    /// </summary>
    [Export]
    internal class ModuleGroup<TSystembusApi> : IModuleSource<TSystembusApi>
        where TSystembusApi : ISoundSourceItem
    {
        private readonly System.Collections.Generic.IEnumerable<IModuleHandler<TSystembusApi>> moduleAdapters;

        public ModuleGroup(
            System.Collections.Generic.IEnumerable<IModuleHandler<TSystembusApi>> values
        )
        {
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    values,
                    "values"
                );

            // Default modules come first, followed by all others, of which those that ask the plugin
            // for its controller or its data (SecondaryProperties, Persistence) come after those that
            // hand it models. The relative order within each group stays as injected.
            System.Collections.Generic.IEnumerable<IModuleHandler<TSystembusApi>>
                defaultModules = values.Where(
                    module => module.ModuleType == PluginInstanceModuleType.Default
                );

            System.Collections.Generic.IEnumerable<IModuleHandler<TSystembusApi>>
                otherModules = values.Where(
                    module => module.ModuleType != PluginInstanceModuleType.Default
                ).OrderBy(module => module.ModuleType == PluginInstanceModuleType.SecondaryProperties || module.ModuleType == PluginInstanceModuleType.Persistence);

            // Concat is lazy. The filters run again over the injected sequence on each enumeration
            // of ModuleAdapters.
            moduleAdapters =
                defaultModules.Concat(
                    otherModules
                );
        }

        public System.Collections.Generic.IEnumerable<IModuleHandler<TSystembusApi>> ModuleAdapters => moduleAdapters;
    }
}
