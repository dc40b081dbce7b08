/*
 * For sound sources only, resolves the system definition from the data of the source's kind and
 * injects filter data built from it by the filter provider.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal class FilterDataModule : IModuleHandler<IEditableSoundSource>
    {
        private readonly ISystemFilterProvider filterProvider;

        public FilterDataModule(
            ISystemFilterProvider soundSourceFilterDataPluginAdapterFactory
        )
        {
            // A null factory fails at construction, naming the parameter, instead of failing later
            // on the first configuration.
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    soundSourceFilterDataPluginAdapterFactory,
                    "soundSourceFilterDataPluginAdapterFactory"
                );

            filterProvider = soundSourceFilterDataPluginAdapterFactory;
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // The plugin gets the filter sets of the source's own system definition.
            registration.PluginInstance.InjectModel(filterProvider.CreateFilterData(SystemDefinitionService.GetOrParseDefinition(soundSource.Kind.Source.Data)));
        }

        /// <summary>
        /// Default type places this handler among the modules that hand models to the plugin, ahead
        /// of those that read from it.
        /// </summary>
        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;
    }
}
