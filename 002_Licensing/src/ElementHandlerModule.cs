/*
 * For both sound sources and documents, gives the plugin a position-and-orientation model built
 * from a panel for the configured item. Both ApplyConfiguration overloads funnel into one private
 * helper, which accepts either kind as an ISoundSourceItem. Its Default module type puts it in the
 * group that ModuleGroup orders first.
 */
using System.ComponentModel.Composition;
using BRASATRA.Plugin;

namespace Licensing
{
    [Export]
    internal partial class ElementHandlerModule : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
    {
        private readonly IPositionProvider positionProvider;
        private readonly IPanelFactory panelFactory;

        public ElementHandlerModule(
            IPositionProvider positionProvider,
            IPanelFactory panelFactory
        )
        {
            this.panelFactory = panelFactory;
            this.positionProvider = positionProvider;
        }

        /// <summary>
        /// The source is passed on as an ISoundSourceItem, so sources and documents are handled by
        /// identical code.
        /// </summary>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            ApplyToModule(
                registration,
                soundSource
            );
        }

        public PluginInstanceModuleType ModuleType => PluginInstanceModuleType.Default;

        public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
        {
            ApplyToModule(
                registration,
                document
            );
        }

        /// <summary>
        /// Hands the plugin the position and orientation access of the item's panel model.
        /// </summary>
        private void ApplyToModule(PluginRegistration registration, ISoundSourceItem item)
        {
            // The panel factory runs first, and its result is handed to the position provider.
            // Both factories are asked once for each configured item.
            registration.PluginInstance.InjectModel(positionProvider.CreatePositionOrientation(panelFactory.Create(item)));
        }
    }
}
