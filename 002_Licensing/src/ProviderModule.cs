using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <summary>
    /// Default module holding the line-array suspension provider for sound sources.
    /// </summary>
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

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;
    }
}
