/*
 * For sound sources only, injects the line-array elements object that the elements provider
 * creates for the configured source. That object is what a plugin calls to change the element
 * angles of that source.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal class SoundSourceModuleProvider : IModuleHandler<IEditableSoundSource>
    {
        private readonly ILineArrayElementsProvider elementsProvider;
        private readonly PluginInstanceModuleType moduleType;

        public SoundSourceModuleProvider(
            ILineArrayElementsProvider instanceFactory
        )
        {
            // Stored without a null check, so a missing provider fails only on the first
            // configuration.
            elementsProvider = instanceFactory;
        }

        public PluginInstanceModuleType ModuleType => moduleType;

        /// <summary>
        /// Hands the plugin the line-array elements of the sound source it is configured for.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // One elements object is requested from the provider for each configured source.
            registration.PluginInstance.InjectModel(elementsProvider.CreateElements(soundSource));
        }
    }
}
