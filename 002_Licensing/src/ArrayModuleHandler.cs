namespace Licensing
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Implements the plugin load/save handler
    /// </summary>
    [Export]
    internal partial class ArrayModuleHandler : IModuleHandler<IEditableSoundSource>
    {
        /// <summary>
        /// The provider of the audience areas.
        /// </summary>
        private readonly IAudienceAreasProvider audienceAreasProvider;

        public ArrayModuleHandler(IAudienceAreasProvider audienceAreasProvider)
        {
            this.audienceAreasProvider = audienceAreasProvider;
        }

        public BRASATRA.Plugin.PluginInstanceModuleType ModuleType
        {
            get { return BRASATRA.Plugin.PluginInstanceModuleType.SoundSource; }
        }

        /// <summary>
        /// Procedure receiving open requests
        /// </summary>
        /// <param name="registration">The plugin registration.</param>
        /// <param name="soundSource">The sound source the configuration applies to.</param>
        public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
        {
            // Both entry points hand off to the same ApplyToModule overload through a cast; an
            // argument that is not an ISoundSourceItem throws InvalidCastException.
            this.ApplyToModule(registration, (ISoundSourceItem)soundSource);
        }

        public void ApplyToModule(PluginRegistration registration, IEditableDocument document)
        {
            this.ApplyToModule(registration, (ISoundSourceItem)document);
        }

        /// <summary>
        /// Hands the plugin the audience areas.
        /// </summary>
        private void ApplyToModule(PluginRegistration registration, ISoundSourceItem soundSource)
        {
            registration.PluginInstance.InjectModel(this.audienceAreasProvider.CreateAudienceAreas());
        }
    }
}
