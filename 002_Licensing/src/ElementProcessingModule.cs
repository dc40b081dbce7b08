/*
 * For both sound sources and documents, injects into the plugin a processing module built from the
 * device source's host and typed as a unit system. The configured item is passed down but never
 * read. The result therefore depends only on the host, not on which source or document is being
 * configured.
 */
using BRASATRA.Plugin;

namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    internal partial class ElementProcessingModule : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        private readonly IDeviceSource deviceSource;
        private readonly IProjectLoader projectLoader;

        public ElementProcessingModule(
            IDeviceSource deviceSource,
            IProjectLoader projectLoader
        )
        {
            // Both dependencies are stored without null checks, so a missing one only surfaces
            // when a configuration runs.
            this.projectLoader = projectLoader;
            this.deviceSource = deviceSource;
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            ApplyToModule(
                registration,
                soundSource
            );
        }

        public void ApplyConfiguration(
            PluginRegistration registration,
            IEditableDocument document
        )
        {
            ApplyToModule(
                registration,
                document
            );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;

        /// <summary>
        /// Hands the plugin a processing module bound to the device source's host, as the unit
        /// system that plugins take.
        /// </summary>
        private void ApplyToModule(PluginRegistration registration, ISoundSourceItem item)
        {
            // The cast is explicit. If the created module does not implement IUnitSystem,
            // configuration throws InvalidCastException here instead of injecting anything.
            registration.PluginInstance.InjectModel((BRASATRA.Plugin.Units.IUnitSystem)projectLoader.CreateProcessingModule(deviceSource.Host));
        }
    }
}
