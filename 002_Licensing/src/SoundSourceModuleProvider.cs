using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <summary>
    /// Exported module handler for sound sources that holds the injected line-array elements
    /// provider.
    /// </summary>
    [Export]
    internal class SoundSourceModuleProvider : IModuleHandler<IEditableSoundSource>
    {
        private readonly ILineArrayElementsProvider elementsProvider;
        private readonly PluginInstanceModuleType moduleType;

        public SoundSourceModuleProvider(
            ILineArrayElementsProvider instanceFactory
        )
        {
            elementsProvider = instanceFactory;
        }

        public PluginInstanceModuleType ModuleType => moduleType;
    }
}
