using TELVETIX.Base;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines methods for converting a configuration from PDTF to its corresponding <see cref="IModelDescriptor"/>.
    /// </summary>
    public interface IModelDescriptorFactory
    {
        /// <summary>
        /// Returns the descriptor of the given system.
        /// </summary>
        /// <param name="system">The loudspeaker system.</param>
        /// <returns>Descriptor.</returns>
        IModelDescriptor CreateDescriptor(GeneralSystem system);
    }
}
