/*
 * For sound sources only, builds one mechanics model from a panel for the source and the style of
 * its track. Two objects are created from that same model and injected into the plugin: the
 * mechanics and the splay angles. Because both wrap one model, they read and change the same
 * state, and a change made through one is visible through the other.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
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

        /// <summary>
        /// Default type places this handler in the group that ModuleGroup orders first, ahead of
        /// the handlers that read from the plugin.
        /// </summary>
        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;

        /// <summary>
        /// Hands the plugin the mechanics and splay angles of the sound source it is configured for, both on one model
        /// built from the source's panel and its track's style.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // The model is built first because both injections below need the same instance. The
            // panel factory runs before the mechanics factory's CreateFilter.
            IMechanicsModel model = mechanicsFactory.CreateFilter(panelFactory.Create(soundSource), soundSource.Track.Style);
            // Mechanics is injected before splay angles; both receive the model created just
            // above.
            registration.PluginInstance.InjectModel(mechanicsProvider.CreateMechanics(model));
            registration.PluginInstance.InjectModel(splayAnglesProvider.CreateSplayAngles(model));
        }
    }
}
