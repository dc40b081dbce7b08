using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    /// <summary>
    /// Default-type module handler that holds the panel, mechanics and splay-angle providers for
    /// sound sources.
    /// </summary>
    [Export]
    internal class SoundSourceRegistration : IModuleHandler<IEditableSoundSource>
    {
        private readonly IPanelFactory panelFactory;
        private readonly IMechanicsFactory mechanicsFactory;
        private readonly IMechanicsProvider mechanicsProvider;
        private readonly ISplayAnglesProvider splayAnglesProvider;

        public SoundSourceRegistration(
            IPanelFactory appState,
            IMechanicsFactory reportProviderInstantiator,
            IMechanicsProvider warningReporterInstantiator,
            ISplayAnglesProvider errorReporterInstantiator
        )
        {
            mechanicsFactory =
                reportProviderInstantiator;

            mechanicsProvider =
                warningReporterInstantiator;

            splayAnglesProvider =
                errorReporterInstantiator;

            panelFactory =
                appState;
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;
    }
}
