/*
 * For sound sources only, injects the suspension access that the suspension provider creates for
 * the configured source. It is a Default module, so it sits among those that hand models to the
 * plugin.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal class ProviderModule : IModuleHandler<IEditableSoundSource>
    {
        private readonly ILineArraySuspensionProvider suspensionProvider;

        public ProviderModule(
            ILineArraySuspensionProvider suspensionProvider
        )
        {
            this.suspensionProvider = suspensionProvider;
        }

        /// <summary>
        /// Hands the plugin the suspension access of the sound source it is configured for.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // The provider is asked once for each configured source, and its result goes straight
            // to the plugin instance.
            registration.PluginInstance.InjectModel(suspensionProvider.CreateSuspensionV02(soundSource));
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;
    }
}
