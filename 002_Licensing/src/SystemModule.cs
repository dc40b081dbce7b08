using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <summary>
    /// Default module holding the suspension provider for sound sources.
    /// </summary>
    [Export]
    internal class SystemModule : IModuleHandler<IEditableSoundSource>
    {
        private readonly ISuspensionProvider suspensionProvider;

        public SystemModule(
            ISuspensionProvider suspensionProvider
        )
        {
            this.suspensionProvider = suspensionProvider;
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;
    }
}
