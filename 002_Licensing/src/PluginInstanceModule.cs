using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <inheritdoc />
    [Export]
    internal class PluginInstanceModule : IModuleHandler<IEditableSoundSource>
    {
        private readonly IOutputChangeHandler outputChangeHandler;
        public PluginInstanceModule(IOutputChangeHandler outputChangeHandler)
        {
            this.outputChangeHandler = outputChangeHandler;
        }

        /// <summary>
        /// The module type is fixed; the handler passed in is only stored.
        /// </summary>
        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.GoberoMaster;
    }
}
