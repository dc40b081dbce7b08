using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal partial class ModuleBinder : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        private readonly IQueryWriter queryWriter;
        private readonly ISecondaryPropertiesSetter propertiesSetter;

        /// <summary>
        /// Module of the SecondaryProperties type. Because it is not Default, the module group
        /// orders it after all Default modules.
        /// </summary>
        public ModuleBinder(
            IQueryWriter registration,
            ISecondaryPropertiesSetter factory
        )
        {
            // Both dependencies are checked for null so that a missing export fails at
            // construction.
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
            mplf(
                registration,
                soundSource
            );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.SecondaryProperties;

        public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
        {
            mplf(
                registration,
                document
            );
        }
    }
}
