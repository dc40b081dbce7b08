using TELVETIX.Base;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines methods for converting a SystemSpeakerType to its corresponding in PDTF.
    /// </summary>
    public interface IModelTypeNameProvider
    {
        /// <summary>
        /// Returns a the string representation for the given speaker type.
        /// </summary>
        /// <param name="system">The loudspeaker system.</param>
        /// <returns>Loudspeaker type.</returns>
        string GetTypeName(GeneralSystem system);
    }
}
