/*
 * For sound sources only, injects the suspension that the suspension provider creates for the
 * configured source. It is a Default module, so ModuleGroup applies it with the other
 * model-injecting handlers.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal class SystemModule : IModuleHandler<IEditableSoundSource>
    {
        private readonly ISuspensionProvider suspensionProvider;

        public SystemModule(
            ISuspensionProvider suspensionProvider
        )
        {
            // Stored without a null check, so a missing provider fails only when a source is
            // configured.
            this.suspensionProvider = suspensionProvider;
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;

        /// <summary>
        /// Hands the plugin the suspension of the sound source it is configured for.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // The provider is asked once for each configured source.
            registration.PluginInstance.InjectModel(suspensionProvider.CreateSuspension(soundSource));
        }
    }
}
