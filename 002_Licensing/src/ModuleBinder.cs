/*
 * For sources and documents, asks the plugin instance for its secondary-properties controller and
 * combines it with the configured target into a model. That model is then registered with the
 * query writer. Its SecondaryProperties type makes ModuleGroup run it after the Default handlers
 * and after any other non-default types, so the models they inject are already in place.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal partial class ModuleBinder : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        private readonly IQueryWriter queryWriter;
        private readonly ISecondaryPropertiesSetter propertiesSetter;

        public ModuleBinder(
            IQueryWriter registration,
            ISecondaryPropertiesSetter factory
        )
        {
            // Both dependencies are checked at construction, and each guard reports its
            // constructor parameter name, "registration" or "factory".
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    registration,
                    "registration"
                );
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    factory,
                    "factory"
                );

            propertiesSetter = factory;
            queryWriter = registration;
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            RegisterSecondaryProperties(
                registration,
                soundSource
            );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.SecondaryProperties;

        /// <summary>
        /// Registers the plugin's secondary properties of the sound source or document with the query writer.
        /// </summary>
        private void RegisterSecondaryProperties(PluginRegistration registration, object target)
        {
            // The controller comes from the plugin instance. The query writer receives the
            // wrapping model built from the controller and the target, not the controller itself.
            var controller = registration.PluginInstance.CreateController<BRASATRA.Plugin.SecondaryProperties.ISecondaryPropertiesController>();
            queryWriter.Register(propertiesSetter.CreateModel(controller, target));
        }

        public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
        {
            RegisterSecondaryProperties(
                registration,
                document
            );
        }
    }
}
