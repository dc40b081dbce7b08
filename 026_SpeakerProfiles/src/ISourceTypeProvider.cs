using FileBundles;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines methods for converting a configuration in PDTF to the corresponding in MVR.
    /// </summary>
    public interface ISourceTypeProvider
    {
        /// <summary>
        /// Returns a tuple with specific MVR attributes for the given configuration.
        /// </summary>
        /// <param name="sourceType">Sound source type.</param>
        /// <returns>MVR Attributes.</returns>
        ItemFlag CreateSourceType(string sourceType);
    }
}
