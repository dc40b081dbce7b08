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
        /// The module type is fixed.
        /// </summary>
        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.GoberoMaster;

        /// <summary>
        /// Hands the plugin the report of a change to the output count of the sound source it is configured for.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            registration.PluginInstance.InjectModel<System.Action<BRASATRA.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation>>(
                operation => outputChangeHandler.OnOutputsChanged(soundSource, operation));
        }
    }
}
